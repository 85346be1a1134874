/*
 * Buff that cuts the character's knockBackScale by a share of its current value and gives back
 * exactly that amount on removal.
 */
using UnityEngine;

public class BuffKnockBack : WordsmithBuff {

	public const float FACTOR = 0.2f;
	public static int count = 0;
	private float lossAmt;

	#region Properties
	
	public override int Count {
		get {
			return BuffKnockBack.count;
		}
		set {
			BuffKnockBack.count = value;
		}
	}
	
	#endregion
	
	#region Apply

	public override void AttachEffect (CharacterClass _character) {
		base.AttachEffect(_character);
		// The loss is a share of the current scale, so copies compound: from 1, the first copy
		// takes 0.2, leaving 0.8; the second takes 0.8 * 0.2 * 0.75 = 0.12, leaving 0.68.
		lossAmt = character.knockBackScale * FACTOR * Scale();
		character.knockBackScale -= lossAmt;
	}

	public override void RemoveEffect() {
		base.RemoveEffect();
		// The stored lossAmt is added back rather than recomputed, because knockBackScale has
		// changed since attach.
		character.knockBackScale += lossAmt;
	}

	public override WordsmithBuff.BuffType GetBuffType() {
		return WordsmithBuff.BuffType.BuffKnockBack;
	}

	#endregion
}
