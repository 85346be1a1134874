/*
 * Passive buff that listens to damage the character deals and puts a bleed effect on the struck
 * enemy. Attaching registers it as a damage listener and removing unregisters it, with strength
 * scaled by this copy's Scale.
 */
using UnityEngine;

public class BuffBleed : WordsmithBuff, DamageCauseListener {

	private const float BLEED_FRACTION = 0.1f;
	public static int count = 0;
	private const float DUR = 4f;

	#region Properties
	
	public override int Count {
		get {
			return BuffBleed.count;
		}
		set {
			BuffBleed.count = value;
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
		// Bleed strength is floored from a tenth of the hit, scaled by copy order: a 50 damage hit
		// gives 5 on the first copy and floor(3.75) = 3 on the second, lasting DUR seconds.
		enemy.AddEnemyEffect(new EnemyBleed(Mathf.FloorToInt(BLEED_FRACTION * amt * Scale()), DUR));
	}

	public override WordsmithBuff.BuffType GetBuffType() {
		return WordsmithBuff.BuffType.BuffBleed;
	}

	#endregion
}
