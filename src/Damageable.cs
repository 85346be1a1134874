using UnityEngine;

/// <summary>
/// Anything the heroes' attacks can hit. Damage returns the damage actually dealt.
/// </summary>
public abstract class Damageable : Tile {

	public abstract float Damage(float damage, DamageType damType, float sourceX);
}
