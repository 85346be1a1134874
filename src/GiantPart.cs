/*
 * Gives a boss body part the same contact damage as the attack part, and also makes it hittable:
 * damage it receives goes straight to the GiantBoss found in its parents.
 */
using UnityEngine;

public class GiantPart : Damageable, DamageSource {
	
	private GiantBoss parent;
	
	// Use this for initialization
	void Start () {
		parent = GetComponentInParent<GiantBoss> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay2D(Collider2D other) {
		CharacterClass pl = other.GetComponent <CharacterClass> ();
		if (pl) {
			pl.Damage(this);
		}
	}

	public override float Damage (float damage, DamageType damType, float sourceX){
		return parent.Damage (damage, damType, sourceX);
	}
	
	public int DamagePlayer (CharacterClass player){
		
		int damage = Mathf.Clamp(parent.GetAttack() - player.DamageReduction(), 0, parent.GetAttack());
		
		// Knockback happens only when damage is positive and Hit(null) returns true; otherwise the
		// player takes zero.
		if (damage > 0 && player.Hit(null)) {
			float dir = player.transform.position.x > transform.position.x  ? 1f : -1f;
			player.KnockBack(dir, 1f);
			return damage;
		}
		return 0;
	}
	
	public float DamageDirection (CharacterClass player){
		// A player to the right gives 1; any other position, including equal x, gives -1.
		return player.transform.position.x > transform.position.x  ? 1f : -1f;
	}
	
	public bool Blockable {
		get{ return false; }
	}
	
	public GameObject gameObj {
		get{ return gameObject; }
	}
}
