/*
 * Lets a trigger collider under a GiantBoss hurt any CharacterClass staying inside it, using the
 * attack value cached from the boss in Start and pushing the player away horizontally; blocking
 * never applies.
 */
using UnityEngine;

public class GiantAttackPart : MonoBehaviour, DamageSource {
	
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
	
	public int DamagePlayer (CharacterClass player){
		
		// Attack minus the player's reduction, clamped to 0..attack: attack 10 and reduction 4
		// gives 6, reduction 12 gives 0.
		int damage = Mathf.Clamp(parent.GetAttack() - player.DamageReduction(), 0, parent.GetAttack());
		
		if (damage > 0 && player.Hit(null)) {
			float dir = player.transform.position.x > transform.position.x  ? 1f : -1f;
			player.KnockBack(dir, 1f);
			return damage;
		}
		return 0;
	}
	
	public float DamageDirection (CharacterClass player){
		return player.transform.position.x > transform.position.x  ? 1f : -1f;
	}
	
	public bool Blockable {
		get{ return false; }
	}

	public GameObject gameObj {
		get{ return gameObject; }
	}
}
