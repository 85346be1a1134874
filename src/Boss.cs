/*
 * Base class for bosses. It tracks health, scales incoming damage by a per-type multiplier,
 * ignores hits during a short invulnerability window after each accepted hit, and can spawn a
 * floating damage number. When health reaches zero it calls the overridable Die, and subclasses
 * supply the attack value.
 */
using UnityEngine;

public abstract class Boss : Damageable {
	[HideInInspector]
	public float health;
	public float maxHealth;
	public float invinDuration = 0.5f;
	protected float hitTime;
	public Weaknesses weaknesses;
	public DamageDisplay damageDisplay;

	private healthBar hBar;
	protected Animator anim;

	public virtual void Start() {
		anim = GetComponent<Animator>();
		health = maxHealth;
	}

	public virtual void HitPlayer(CharacterClass player) {
		
	}

	public override float Damage(float damage, DamageType damType, float sourceX) {
		// Hits within invinDuration seconds of the last accepted hit report 0 dealt. For example,
		// with 0.5 a hit at 10.0 blocks any further hit until 10.5.
		if(Time.time >= hitTime + invinDuration) {
			hitTime = Time.time;
			float multiplier = weaknesses.getMultiplier(damType);
			float tDamage = damage * multiplier;
			if(damageDisplay != null) {
				var damageText = Instantiate(damageDisplay, transform.position, new Quaternion()) as DamageDisplay;
				damageText.Init(tDamage, multiplier, damType);
			}
	
			health -= tDamage;
			if(health <= 0.0f) {
				Die();
			}
	
			return tDamage;
		}
		return 0;
	}


	public abstract int GetAttack();

	protected virtual void Die() {
		Destroy(gameObject);
	}

}
