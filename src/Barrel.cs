/*
 * Breakable scenery that plays a shine animation at random intervals. On any hit it breaks: it
 * plays a sound and the break animation, disables its collider, drops loot, and may spawn a goblin
 * offset beside it.
 */
using UnityEngine;

public class Barrel : Damageable {
	public AudioClip deathSound;

	public DropItem loot;
	public Goblin goblin;
	public float goblinChance;

	public const float BARREL_Z = 0.5f;
	public float maxAnimTime = 5;
	private float animTimer;
	private bool dieing;
	private Animator anim;

	public void Start() {
		anim = GetComponent<Animator>();
		animTimer = maxAnimTime;

		// Push in z position
		transform.position = new Vector3(transform.position.x, transform.position.y, BARREL_Z);
	}

	void Update() {
		if(!dieing) {
			animTimer -= Time.deltaTime;
			if(animTimer <= 0) {
				anim.Play("barrelshine");
				// The first shine comes after maxAnimTime seconds. Each later shine waits a random
				// gap between 0 and maxAnimTime.
				animTimer = Random.Range(0.0f, maxAnimTime);
			}
		}
	}

	public void destroyBarrel() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Any hit breaks the barrel, whatever the amount or type, and the full amount is reported back
	/// as dealt.
	/// </summary>
	public override float Damage(float damage, DamageType damType, float sourceX) {
		Die();
		return damage;
	}

	protected void Die() {
		dieing = true;

		SoundManager.PlaySound(deathSound);
		anim.Play("barrelbreak");
		GetComponent<Collider2D>().enabled = false;
		loot.Drop(transform.position);
		// Random.value lies in 0 to 1, so a goblinChance of 0.25 spawns a goblin on roughly a
		// quarter of breaks.
		if(Random.value < goblinChance) {
			Instantiate(goblin, new Vector3(transform.position.x + 32.0f, transform.position.y - 32.0f, -1.0f), transform.rotation);
		}
	}

}
