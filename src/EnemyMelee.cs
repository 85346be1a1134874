using UnityEngine;

/// <summary>
/// Hitbox child of an enemy. The owner's animation events switch the hitbox on and off; it deals
/// the owner's attack to a hero inside it.
/// </summary>
public class EnemyMelee : AttackClass, DamageSource {

	[HideInInspector]
	public Enemy enemy;
	private Collider2D attackCollider;

	public bool Blockable { get { return true; } }
	public GameObject gameObj { get { return gameObject; } }

	void Awake() {
		enemy = GetComponentInParent<Enemy>();
		attackCollider = GetComponent<Collider2D>();
		attackCollider.enabled = false;
	}

	/// <summary>
	/// Only starts the attack and its cooldown; the hitbox waits for StartEffect.
	/// </summary>
	public override bool Attack() {
		if(!OnCooldown) {
			attacking = true;
			time = Time.time;
			return true;
		}
		return false;
	}

	public void StartEffect() {
		attackCollider.enabled = true;
	}

	public void DisableCollider() {
		attackCollider.enabled = false;
	}

	public override void EndAttack() {
		attacking = false;
		attackCollider.enabled = false;
	}

	void OnTriggerStay2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player) {
			player.Damage(this);
		}
	}

	public int DamagePlayer(CharacterClass player) {
		int attack = enemy.GetAttack();
		int damage = Mathf.Clamp(attack - player.DamageReduction(), 0, attack);
		if(damage > 0 && player.Hit()) {
			player.KnockBack(DamageDirection(player), 1f);
			return damage;
		}
		return 0;
	}

	/// <summary>
	/// Away from the owner, not the hitbox, so a hero standing behind the hitbox's centre is still
	/// pushed away.
	/// </summary>
	public float DamageDirection(CharacterClass player) {
		return player.transform.position.x > enemy.transform.position.x ? 1 : -1;
	}
}
