/*
 * Flying ice wraith whose State field Update advances each frame, with the callbacks EndAttack,
 * EndWind, Fire and EndDeath moving it on between frames. In Chase it drifts away from the player
 * horizontally while steering toward the player's height. From there it either winds up a ranged
 * attack through its child EnemyRanged or lunges at the player on a cooldown. During a lunge
 * Update doubles the horizontal speed cap, and every other state restores the speed captured in
 * Awake. Damage knocks it back and holds it in Hit for invinDuration.
 */
using UnityEngine;

public class IceWraith : Enemy {
    private State state;
    private EnemyRanged attack;
    private Vector2 lungeDirection;
    private float lungeTime;
    private float lungeSpeed;
    private float defaultSpeed;
    /// <summary>
    /// Seconds between lunges; lungeTime counts down from this each frame and may go negative.
    /// </summary>
    private float lungeCooldown = 4f;

    public enum State {
        Idle,
        Chase,
        Attack,
        Wind,
        Hit,
        Death,
    };

    /// <summary>
    /// Needs a child EnemyRanged; the base speed is captured here, before Update starts rewriting
    /// maxSpeed.x.
    /// </summary>
    public void Awake() {
        attack = GetComponentInChildren<EnemyRanged>();
        attack.Init(this);
        defaultSpeed = move.maxSpeed.x;
        lungeSpeed = move.maxSpeed.x * 2f;
    }

	public override void Update () {
		base.Update ();
        lungeTime -= Time.deltaTime;
		switch (state) {
		case State.Idle:
			if (percept.InAggroRange()) {
				state = State.Chase;
			}
			break;
		case State.Chase:
            // Moves away from the player horizontally only while in aggro range; vertical steering
            // comes from YDir.
            float awayDir = (percept.InAggroRange() ? -percept.direction() : 0);
            move.Fly(awayDir, YDir());
            // Tries the ranged wind-up first and lunges only when no wind-up started.
            if (!Wind()) {
                Attack();
            }
			break;
		case State.Attack:
            // The lunge direction is fixed when the attack starts, so the wraith does not home in
            // mid-lunge.
            move.Fly(lungeDirection.x*2f, lungeDirection.y*2f);
			break;
		case State.Wind:
            move.Fly(0f,0f);
			break;
		case State.Hit:
            move.Fly(0f,0f);
			// The stagger ends invinDuration seconds after hitTime.
			if (Time.time >= hitTime + invinDuration) {
				state = State.Chase;
			}
			break;
		case State.Death:
			break;
		}
        // Restoring defaultSpeed in every other state undoes the lunge speed as soon as the state
        // changes.
        if (state == State.Attack) {
            move.maxSpeed.x = lungeSpeed;
        } else {
            move.maxSpeed.x = defaultSpeed;
        }
	}

    public float YDir() {
        // Vertical steer toward a point 72 units above the player, scaled by 128 and clamped to
        // [-1,1]; for example, 64 units below that point gives 0.5.
        return Mathf.Clamp((PartyManager.GetPlayerPosition().y+72f - transform.position.y)/128,-1f,1f);
    }

    public void Attack () {
        // Lunges only when not staggered or dead, the cooldown has run out and the player is in
        // aggro range.
        if (state != State.Hit && state != State.Death && lungeTime <= 0f && percept.InAggroRange()) {
            anim.Play("Attack");
            lungeTime = lungeCooldown;
            state = State.Attack;
            lungeDirection = GetDir();
        }
    }
    public void EndAttack() {
        if (state != State.Hit && state != State.Death) {
            state = State.Chase;
        }
    }
    public Vector2 GetDir() {
        // Unit vector toward a point 75 units above the player; dividing both axes by 64 leaves
        // the normalized direction unchanged.
        var toTarget = PartyManager.GetPlayerPosition() + new Vector2(0,75f) - (Vector2)transform.position;
        return new Vector2(toTarget.x/64f,toTarget.y/64f).normalized;
    }

    bool Wind() {
        // Winds up only when roughly level with the target height (|YDir| at most 0.4, about 51
        // units), outside attack range, and when attack.Attack() succeeds.
        if (state != State.Hit && state != State.Death && Mathf.Abs(YDir()) <= 0.4f && !percept.InAttackRange() && attack.Attack()) {
            move.Fly(GetDir().x,GetDir().y);
            anim.Play("Wind");
            state = State.Wind;
            return true;
        }
        return false;
    }

	/// <summary>
	/// Fires only while not staggered or dead.
	/// </summary>
	public void Fire () {
        if (state != State.Hit && state != State.Death) {
		    attack.Fire();
        }
	}	

	public void EndDeath () {
		loot.Drop(transform.position);
		Destroy(gameObject);
	}

	public void EndWind() {
		state = State.Chase;
	}


    protected override void Die()
    {
        SoundManager.Play3DSound(deathSound, transform);
        anim.Play("Death");
        GetComponent<Collider2D>().enabled = false;
        state = State.Death;
    }

    public override float Damage(float damage, DamageType damType, float sourceX)
    {
        var final = base.Damage(damage, damType, sourceX);
        // Only hits that deal damage and leave it alive knock it back and stagger it.
        if (final > 0f && health > 0f) {
            // Pushes right (1) when the wraith is right of the source, left otherwise.
            float sideDir = (transform.position.x > sourceX ? 1f : -1f);
            move.KnockBack(sideDir, invinDuration, 1, false);
            state = State.Hit;
            anim.Play("Hit");
        }
        return final;
    }
}
