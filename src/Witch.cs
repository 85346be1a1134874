/*
 * Adds a shockwave special that starts an attack and pushes away every Enemy in the scene within
 * range tiles. It needs both its own cooldown and the attack's cooldown to be over.
 */
using UnityEngine;

public class Witch : CharacterClass{
	
	/// <summary>
	/// Starts at 0, so Special stays on cooldown until game time reaches cooldownDuration.
	/// </summary>
	private float cooldownTime;
	public float range = 6;
	
	private bool OnCooldown{
		get{ return (Time.time - cooldownTime) < cooldownDuration; }
	}
	
	public override float GetCooldown(){
		return 1 - Mathf.Clamp01((Time.time - cooldownTime) / cooldownDuration);
	}
	
	public override bool Special(){
		if(!Blocked() && !OnCooldown && !attack.OnCooldown){
			cooldownTime = Time.time;
			attack.StartAttack(true);
			Shockwave();
			return true;
		}
		return false;
	}

	// knock back every enemy in range, away from the witch
	private void Shockwave(){
		Enemy[] enemies = FindObjectsOfType(typeof(Enemy)) as Enemy[];
		
		foreach(Enemy e in enemies){
			if(Vector3.Distance (e.transform.position, transform.position) <= range * Tile.TILE_SIZE){
				// An enemy at exactly the witch's x is pushed left (-1).
				float direction = e.transform.position.x > transform.position.x ? 1 : -1;
				e.move.KnockBack(direction, e.invinDuration, 1, false);
			}
		}
	}
}
