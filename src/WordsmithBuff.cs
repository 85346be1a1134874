using UnityEngine;

/// <summary>
/// Stacked buffs lose strength: copy 1 gives 100%, copy 2 gives 75%, copy 3 gives 50%.
/// </summary>
public abstract class WordsmithBuff : PlayerEffect {

	private static readonly float[] SCALE_FACTORS = new float[] {1f, 0.75f, 0.5f};

	#region Properties

	public enum BuffType {BuffBleed, BuffDamage, BuffDR, BuffHealth, BuffKnockBack, BuffLeech}
	public abstract int Count {get; set;}
	/// <summary>
	/// Count must be 1 to 3 before use, or indexing fails; Count is static, so it is shared by all
	/// copies of a type.
	/// </summary>
	public float Scale () {
		return SCALE_FACTORS[Count - 1];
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
