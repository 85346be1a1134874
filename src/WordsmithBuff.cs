using UnityEngine;

/// <summary>
/// Stacked buffs lose strength: copy 1 gives 100%, copy 2 gives 75%, copy 3 gives 50%.
/// </summary>
public abstract class WordsmithBuff : PlayerEffect {

	private static readonly float[] SCALE_FACTORS = new float[] {1f, 0.75f, 0.5f};

	#region Properties

	public enum BuffType {BuffBleed, BuffDamage, BuffDR, BuffHealth, BuffKnockBack, BuffLeech}
	public abstract int Count {get; set;}
	private int copy;
	/// <summary>
	/// Count is static, so it is shared by all copies of a type: it counts the copies attached to
	/// the level's party, and each copy keeps its own number, so it scales the same at attach and
	/// remove.
	/// </summary>
	public float Scale () {
		return SCALE_FACTORS[copy - 1];
	}
	public override void AttachEffect (CharacterClass _character) {
		copy = ++Count;
		base.AttachEffect(_character);
	}
	public abstract WordsmithBuff.BuffType GetBuffType();

	#endregion

	#region Instantiation

	public static WordsmithBuff GetBuff (WordsmithBuff.BuffType type) {
		switch (type) {
		case WordsmithBuff.BuffType.BuffBleed:
			return new BuffBleed();
		case WordsmithBuff.BuffType.BuffDamage:
			return new BuffDamage();
		case WordsmithBuff.BuffType.BuffDR:
			return new BuffDR();
		case WordsmithBuff.BuffType.BuffHealth:
			return new BuffHealth();
		case WordsmithBuff.BuffType.BuffKnockBack:
			return new BuffKnockBack();
		case WordsmithBuff.BuffType.BuffLeech:
			return new BuffLeech();
		// Unknown types log an error and return null.
		default:
			Debug.LogError ("Invalid BuffType");
			return null;
		}
	}

	#endregion

}
