/*
 * Buff that adds to the character's float damageValue while attached, scaled by copy order and
 * subtracted again on removal.
 */
using UnityEngine;

public class BuffDamage : WordsmithBuff {

	private const int DAMAGE_BONUS = 5;
	public static int count = 0;
	
	#region Properties
	
	public override int Count {
		get {
			return BuffDamage.count;
		}
		set {
			BuffDamage.count = value;
		}
	}
	
	#endregion

	#region Apply

	public override void AttachEffect (CharacterClass _character) {
		base.AttachEffect(_character);
		// There is no flooring here because damageValue is a float, so the second copy adds 3.75.
		character.damageValue += DAMAGE_BONUS * Scale();
	}

	public override void RemoveEffect() {
		base.RemoveEffect();
		character.damageValue -= DAMAGE_BONUS * Scale();
	}

	public override WordsmithBuff.BuffType GetBuffType() {
		return WordsmithBuff.BuffType.BuffDamage;
	}

	#endregion
}
