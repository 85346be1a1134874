using UnityEngine;

//the base class for environmental hazards like spikes and lava blocks
public class Hazard : Tile, DamageSource{

	public int damage = 10;

	//when the player enters the hazard, call the hit function
	void OnTriggerStay2D(Collider2D other)
	{
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player)
		{
			player.Damage(this);
		}
		else
		{
			Damageable enemy = other.GetComponent<Damageable>();
			if(enemy)
			{
				enemy.Damage(damage, DamageType.Neutral, transform.position.x);
			}
		}
	}

	#region DamageSource implementation
	public virtual int DamagePlayer (CharacterClass player)
	{
		int dmg = damage;
		// Damage and knockback only apply when the player accepts the hit, as during
		// invulnerability it is refused.
		if(dmg > 0 && player.Hit(null)){
			float dirX = (player.transform.position.x > transform.position.x)?1 : -1;
			player.KnockBack(dirX, 0.5f);
			return dmg;
			
		}
		return 0;
	}
	
	
	public float DamageDirection (CharacterClass player)
	{
		return 0;
	}
	
	/// <summary>
	/// Hazards cannot be blocked.
	/// </summary>
	public bool Blockable {
		get {
			return false;
		}
	}
	
	public GameObject gameObj {
		get {
			return gameObject;
		}
	}
	#endregion
}
