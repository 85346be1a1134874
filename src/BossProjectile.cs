/*
 * Enemy projectile that a boss launches with Fire and that moves a fixed step along its direction
 * each frame. It removes itself after travelling its range horizontally, on touching the player if
 * destroyOnHit is set, or on touching terrain if destroyOnTerrain is set. On overlap it passes
 * itself to the player's Damage as the damage source, and DamagePlayer works out the amount after
 * the player's reduction.
 */
using UnityEngine;

public class BossProjectile : MonoBehaviour, DamageSource {
	[HideInInspector]
	public float speed;
	[HideInInspector]
	public int damage;
	public bool destroyOnTerrain;
	public bool destroyOnHit;
	private float distance;
	private float startX;
	private const float MULT = 100;
	private Vector2 direction;

	public bool Blockable { get { return true; } }
	public GameObject gameObj { get { return gameObject; } }

	void Awake() {
		// startX is fixed in Awake at the spawn point, so range is measured from where the
		// projectile appeared.
		startX = transform.position.x;
	}

	void Update() {
		// speed is applied per frame and is not scaled by deltaTime.
		transform.Translate(direction.x * speed, direction.y * speed, 0, Space.World);
		float dis = Mathf.Abs(transform.position.x - startX);
		// Only horizontal travel counts, and distance is in tiles: a distance of 3 ends the
		// projectile once it is more than 3 * Tile.TILE_SIZE units from startX.
		if(dis > distance * Tile.TILE_SIZE) {
			Destroy(gameObject);
		}
	}

	public void Fire(Vector2 _direction, float _speed, int _damage, float _distance, bool _destroyOnTerrain = true, bool _destroyOnHit = true) {
		speed = _speed;
		damage = _damage;
		destroyOnTerrain = _destroyOnTerrain;
		destroyOnHit = _destroyOnHit;
		distance = _distance;
		direction = _direction;
		transform.right = direction;
	}

	void OnTriggerStay2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player) {
			player.Damage(this);
			if(destroyOnHit) {
				Destroy(gameObject);
			}
		}

		if(destroyOnTerrain && other.gameObject.layer == LayerMask.NameToLayer("Terrain")) {
			Destroy(gameObject);
		}
	}

	public virtual int DamagePlayer(CharacterClass player) {
		// The reduced damage is clamped between 0 and the base value. For example, damage 10 with
		// reduction 4 gives 6, and with reduction 12 gives 0, so no knockback is applied.
		int tDamage = Mathf.Clamp(damage - player.DamageReduction(), 0, damage);
		if(tDamage > 0 && player.Hit()) {
			player.KnockBack(DamageDirection(player), 0.5f);
			return tDamage;
		}
		return 0;
	}

	public float DamageDirection(CharacterClass player) {
		Vector3 playerPos = player.transform.position;
		return playerPos.x > transform.position.x ? 1 : -1;
	}

}
