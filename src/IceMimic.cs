/*
 * Ice mimic enemy driven by a State field that Update advances each frame and that the public
 * callbacks EndWake, Shoot, EndAttack and EndDeath advance between frames. It stays Hidden until
 * the player enters attack range and plays its wake-up. It then flees until it is out of aggro
 * range or blocked, and switches to an attack loop that spawns projectiles. Damage puts it into a
 * timed Hit stagger that gets shorter as hits accumulates, and hits resets DiminishingDuration
 * seconds after hitTime. Die switches to Death and disables the collider; EndDeath drops loot and
 * destroys the object.
 */
using UnityEngine;

public class IceMimic : Enemy {
    /// <summary>
    /// Offsets from the transform where Shoot spawns projectiles, selected by Shoot's index
    /// argument.
    /// </summary>
    public Vector3[] positions;
    public IceMimicProjectile projectile;
    private State state;
    /// <summary>
    /// Count of staggering hits: 0, 1 and 2 give stagger multipliers 1, 0.8 and 0.5, and 3 or more
    /// gives no stagger.
    /// </summary>
    private int hits;
    private float hitRemaining;

    public AudioClip awaken;
    public AudioClip shotSound;


    public enum State {
        Hidden,
        Wake,
        Flee,
        Attack,
		Death,
		Hit,
    };

    public float DiminishingDuration = 5f;
    public float hitDuration = 2f;

	public override void Update () {
		base.Update ();
        // Clears the hit count once DiminishingDuration seconds have passed since hitTime, so
        // full-length staggers return.
        if (hits > 0 && Time.time - hitTime > DiminishingDuration) {
                hits = 0;
        }
        hitRemaining -= Time.deltaTime;
		switch (state) {
		case State.Hidden:
				if (percept.InAttackRange()) {
					WakeUp();
				}
				move.Move(0f);
			break;
		case State.Wake:
			move.Move(0f);
			break;
		case State.Flee:
			// Turns whenever percept.direction() and the movement direction share a sign, keeping
			// its movement opposite in sign to the perceived direction.
			if (percept.direction() * move.Direction > 0f) {
				FlipDirection();
			}
			// Leaves Flee once out of aggro range or blocked and starts the attack animation; the
			// Attack state itself does nothing in Update.
			if (!percept.InAggroRange () || Blocked()) {
				state = State.Attack;
				anim.Play("Attack");
			}
			else {
				move.Move(move.Direction);
			}
			break;
        case State.Attack:
			break;
		case State.Death:
			break;
		case State.Hit:
			move.Move(0f);
			// The stagger lasts until hitRemaining, which is counted down each frame above,
			// reaches zero; then it resumes fleeing.
			if (hitRemaining <= 0f) {
				anim.Play("Flee");
				state = State.Flee;
			}
			break;
		}
	}

	/// <summary>
	/// Restarts the attack animation while the player stays in attack range; otherwise it only sets
	/// Flee and leaves the animation unchanged.
	/// </summary>
	public void EndAttack() {
		if (!percept.InAttackRange()) {
			state = State.Flee;
		}
		else if (state != State.Death){
			anim.Play("Attack");
		}
	}

	public void EndWake() {
		state = State.Flee;
	}

	public void EndDeath () {
		loot.Drop(transform.position);
		Destroy(gameObject);
	}

	/// <summary>
	/// Spawns a projectile only in the Attack state, at positions[index] from the mimic, and gives
	/// it damage from GetAttack().
	/// </summary>
	public void Shoot(int index) {
		if (state == State.Attack) {
			var proj =  Instantiate(projectile,transform.position + positions[index], new Quaternion(0,0,0,0)) as IceMimicProjectile;
			proj.damage = GetAttack();
			SoundManager.Play3DSound(shotSound, transform);
		}
	}

	public void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		foreach (Vector3 pos in positions) {
			pos.Scale(transform.localScale);
			Gizmos.DrawCube(transform.position + pos,new Vector3(5f,5f,5f));
		}
	}

	/// <summary>
	/// Applies the same turn-away rule as Flee even after death, but changes state, animation and
	/// sound only when not dead.
	/// </summary>
	public void WakeUp() {
		if (percept.direction() * move.Direction > 0f) {
			FlipDirection();
		}
		if (state != State.Death) {
			state = State.Wake;
			anim.Play("Suprised");
			SoundManager.Play3DSound(awaken, transform);
		}
	}

    public override float Damage(float damage, DamageType damType, float sourceX)
    {
        // A hit on a hidden mimic wakes it before the damage is applied.
        if (state == State.Hidden) WakeUp();
        float hitMultiplier = 0;
        switch (hits) {
        case 0:
            hitMultiplier = 1f;
            break;
        case 1:
            hitMultiplier = 0.8f;
            break;
        case 2:
            hitMultiplier = 0.5f;
            break;
        }
        print(hits);
        var final = base.Damage(damage, damType, sourceX);
        var multiplier = weaknesses.getMultiplier(damType);
        // Staggers only when damage got through, the mimic survives and fewer than three hits are
        // counted. A weakness multiplier above 1.5 lengthens the stagger by 1.25, a multiplier
        // above 0.9 up to 1.5 uses the plain length, and lower multipliers never stagger. Example:
        // second hit with multiplier 2 gives 0.8 * 2 * 1.25 = 2 seconds.
        if (final > 0f && health > 0f && hitMultiplier > 0f)
        {
                if (multiplier > 1.5f) {
                    anim.Play("Hit");
                    state = State.Hit;
                    hits++;
                    hitRemaining = hitMultiplier * hitDuration*1.25f;
                } else if (multiplier > 0.9f) {
                    anim.Play("Hit");
                    state = State.Hit;
                    hits++;
                    hitRemaining = hitMultiplier * hitDuration;
                }
        }
        return final;
    }

    protected override void Die()
    {
        // Records deathTime and disables the collider so further collisions stop; removal waits
        // for EndDeath.
        deathTime = Time.time;
        SoundManager.Play3DSound(deathSound, transform);
        anim.Play("Death");
        GetComponent<Collider2D>().enabled = false;
        state = State.Death;
    }
}
