/*
 * Enemy that rides above a host enemy until that host signals it as a DamageListener. Then it
 * plays a spawn animation, turns its collider on after SPAWN_DUR, and flies at the player. It
 * fades to half alpha over lifeDuration and then dies. On touching the player it applies the
 * debuff and switches to possessing, hovering above the player with its collider off. Hits only
 * knock it back.
 */
using UnityEngine;

public class Fylgia : Enemy, DamageListener {

	private const float SPAWN_DUR = 0.583f;

	public float lifeDuration = 5f;
	private float lifeTime;
	public FylgiaDebuff debuff;

	private SpriteRenderer sRenderer;
	private bool spawned, spawning;
	private float spawntime;

	private Enemy enemy;

	private Collider2D collide;
	private bool possessing;

	#region Start

	public override void Start () {
		sRenderer = GetComponent<SpriteRenderer>();
		collide = GetComponent<Collider2D>();
		base.Start();
	}

	#endregion

	#region Update

	public override void Update () {
		base.Update();
		if (spawned) {
			if (!possessing) {
				lifeTime += Time.deltaTime;
				// Alpha falls from 1 to 0.5 over its life: at 2.5 of 5 seconds it is 1 - 0.5 / 2 =
				// 0.75.
				float alpha = 1f - Mathf.InverseLerp(0f, lifeDuration, lifeTime)/2f;
				Color c = sRenderer.color;
				c.a = alpha;
				sRenderer.color = c;
				
				move.Fly (percept.Offset().x, percept.Offset().y);

				// Die turns the collider off, so the death runs once.
				if (lifeTime > lifeDuration && collide.enabled) {
					Die();
				}
			} else {
				// While possessing it follows the player one unit higher, and its lifetime stops
				// counting.
				move.Fly (percept.Offset().x, percept.Offset().y + 1f);

			}
		} else if (spawning) {
			spawntime += Time.deltaTime;
			if (spawntime > SPAWN_DUR) {
				spawned = true;
				GetComponent<Collider2D>().enabled = true;
			}
		} else {
			// Before the host signals, it stays pinned at two thirds of the host's height above
			// the host's position.
			this.transform.position = enemy.transform.position + new Vector3(0f, enemy.getHeight() * 0.66f, 0f);
		}
	}

	#endregion

	#region Damage

	public override int DamagePlayer (CharacterClass player) {
		player.AddPlayerEffect(debuff);
		possessing = true;
		move.lockDirection = true;
		anim.Play ("Possess");
		// The collider is turned off so it cannot hit again and the lifetime death check no longer
		// passes.
		collide.enabled = false;
		return base.DamagePlayer(player);
	}

	#endregion

	public void SetEnemy (Enemy _enemy) {
		enemy = _enemy;
		enemy.AddListener(this);
	}

	public void Signal (Enemy _enemy) {
		spawning = true;
		sRenderer.enabled = true;
		anim.Play("spawn");
		// It unlistens right away, so a later host signal cannot restart the spawn.
		enemy.RemoveListener(this);
	}

	#region Damage/Death

	public override float Damage (float damage, DamageType damType, float sourceX) {
		float dir = (this.transform.position.x > sourceX) ? 1f : -1f;
		move.KnockBack(dir, invinDuration, 1f, false);
		anim.Play ("Hit");
		// It returns 0 and calls no base Damage, so its health never drops; it dies only by
		// lifetime.
		return 0;
	}

	protected override void Die () {
		GameStatsManager.IncEnemiesKilled();
		anim.Play ("Death");
		collide.enabled = false;
	}

	/// <summary>
	/// Die leaves the object in place, so it is destroyed only here.
	/// </summary>
	public void EndDeath () {
		Destroy (this.gameObject);
	}

	#endregion
}
