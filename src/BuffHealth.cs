/*
 * Buff that raises the character's maxHealth while attached, scaled by copy order and reverted
 * when removed.
 */
using UnityEngine;

public class BuffHealth : WordsmithBuff {

	private const int HEALTH_BONUS = 10;
	public static int count = 0;

	#region Properties

	public override int Count {
		get {
			return BuffHealth.count;
		}
		set {
			BuffHealth.count = value;
		}
	}

	#endregion

	#region Apply

	public override void AttachEffect (CharacterClass _character) {
		base.AttachEffect(_character);
		// The bonus is floored after scaling: the third copy adds floor(10 * 0.5) = 5, and
		// RemoveEffect takes off the same amount.
		character.maxHealth += Mathf.FloorToInt(HEALTH_BONUS * Scale());
	}

	public override void RemoveEffect() {
		base.RemoveEffect();
		character.maxHealth -= Mathf.FloorToInt(HEALTH_BONUS * Scale());
	}

	public override WordsmithBuff.BuffType GetBuffType() {
		return WordsmithBuff.BuffType.BuffHealth;
	}

	#endregion
}
