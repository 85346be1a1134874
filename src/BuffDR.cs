/*
 * Buff that raises the character's baseDR while attached, sized by this copy's Scale and undone on
 * removal.
 */
using UnityEngine;

public class BuffDR : WordsmithBuff {

	private const int DR_BONUS = 5;
	public static int count = 0;
	
	#region Properties
	
	public override int Count {
		get {
			return BuffDR.count;
		}
		set {
			BuffDR.count = value;
		}
	}
	
	#endregion

	#region Apply

	public override void AttachEffect (CharacterClass _character) {
		base.AttachEffect(_character);
		// The bonus is floored, so the second copy adds floor(5 * 0.75) = 3. The copy number is
		// fixed, so removal subtracts that same 3.
		character.baseDR += Mathf.FloorToInt(DR_BONUS * Scale());
	}

	public override void RemoveEffect() {
		base.RemoveEffect();
		character.baseDR -= Mathf.FloorToInt(DR_BONUS * Scale());
	}

	public override WordsmithBuff.BuffType GetBuffType() {
		return WordsmithBuff.BuffType.BuffDR;
	}

	#endregion
}
