/*
 * Buff that heals the character for a share of the damage it deals, as a damage-caused listener
 * registered on attach and removed on remove.
 */
using UnityEngine;

public class BuffLeech : WordsmithBuff, DamageCauseListener {

	private const float HEAL_FRACTION = 0.1f;
	public static int count = 0;

	#region Properties
	
	public override int Count {
		get {
			return BuffLeech.count;
		}
		set {
			BuffLeech.count = value;
		}
	}
	
	#endregion
	
	#region Apply

	public override void AttachEffect (CharacterClass _character) {
		base.AttachEffect(_character);
		character.AddDamageCausedListener(this);
	}

	public override void RemoveEffect() {
		base.RemoveEffect();
		character.RemoveDamageCausedListener(this);
	}

	public void Signal (float amt, Enemy enemy) {
		// The heal is floored: 40 damage on the first copy heals 4, and a 9 damage hit heals
		// floor(0.9) = 0.
		character.Heal(Mathf.FloorToInt(amt * HEAL_FRACTION * Scale()));
	}

	public override WordsmithBuff.BuffType GetBuffType() {
		return WordsmithBuff.BuffType.BuffLeech;
	}

	#endregion
}
