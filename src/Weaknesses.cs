using UnityEngine;

/// <summary>
/// Damage multiplier per damage type, set on the prefab; Neutral damage is never scaled.
/// </summary>
[System.Serializable]
public class Weaknesses {
	public float slash = 1f;
	public float crush = 1f;
	public float pierce = 1f;

	public float getMultiplier(DamageType type) {
		switch(type) {
		case DamageType.Slash:
			return slash;
		case DamageType.Crush:
			return crush;
		case DamageType.Pierce:
			return pierce;
		}
		return 1f;
	}
}
