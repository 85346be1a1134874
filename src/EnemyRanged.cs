using UnityEngine;

/// <summary>
/// Ranged attack child of an enemy. Attack only starts it; the projectile is spawned by Fire, an
/// animation event relayed by the owner.
/// </summary>
public class EnemyRanged : AttackClass {

	public EnemyProjectile projectile;
	/// <summary>
	/// The shot's speed per frame and its range in tiles.
	/// </summary>
	public float projectileSpeed = 8f;
	public float range;
	private Enemy enemy;

	/// <summary>
	/// Backdated by one cooldown so the first attack is available at once.
	/// </summary>
	public void Init(Enemy _enemy) {
		enemy = _enemy;
		time = Time.time - cooldown;
	}

	public override bool Attack() {
		if(!OnCooldown) {
			attacking = true;
			time = Time.time;
			return true;
		}
		return false;
	}

	public void Fire() {
		EnemyProjectile obj = Instantiate(projectile, transform.position, new Quaternion()) as EnemyProjectile;
		obj.Fire(new Vector2(enemy.move.Direction, 0), projectileSpeed, enemy.GetAttack(), range);
	}

	public override void EndAttack() {
		attacking = false;
	}
}
