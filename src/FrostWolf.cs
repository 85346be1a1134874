/*
 * A frost wolf enemy run as a per-frame state machine. It wanders in Idle, faces the player in
 * Aggro, chases, and lunges by jumping at double speed with a cooldown. It staggers in Hit with
 * knockback, and in Run it retreats for a while. When a wall or edge stops it, a random roll
 * decides between hopping over it with a lunge and hesitating for one second, after which it turns
 * around and runs for two seconds. The shared countdown timer and the waiting flag carry that
 * hesitation across frames. At the end of every Update, maxSpeed.x is set to the lunge speed or
 * the default speed depending on the state.
 */
using UnityEngine;

public class FrostWolf : Enemy {
    public enum State { Idle, Aggro, Chase, Lunge, Hit, Death, Run };
    public State state;
    private float lungeTimer;
    public float lungeCooldown = 1f;
    /// <summary>
    /// This is the chance per decision of lunging over a wall or edge instead of hesitating; at
    /// 0.75, about three blocked decisions in four become a lunge.
    /// </summary>
    private float hopChance = 0.75f;

    public AudioClip attackSound;

    /// <summary>
    /// Minimum seconds after a lunge starts before landing on the ground can end it and return to
    /// Chase.
    /// </summary>
    private const float LUNGE_DELAY = 0.2f;

    private float lungeSpeed;
    private float defaultSpeed;
    /// <summary>
    /// Time the last lunge began; new lunges wait until lungeCooldown seconds have passed since
    /// then.
    /// </summary>
    protected float lungeTime = 0;

    /// <summary>
    /// Shared countdown, decremented every frame regardless of state; it is set to 1 for the
    /// hesitation and to 2 for the run.
    /// </summary>
    private float timer;
    private bool waiting;

    // Use this for initialization
    public override void Start () {
        base.Start();
        // Both speeds are cached once, so the swap at the end of Update always restores the
        // original value; a base of 100 gives a lunge speed of 200.
        defaultSpeed = move.maxSpeed.x;
        lungeSpeed = move.maxSpeed.x * 2;
    }
	
	// Update is called once per frame
	public override void Update () {
        base.Update();

        timer -= Time.deltaTime;

        anim.SetFloat("SpeedX", Mathf.Abs(move.Speed.x));
        switch (state)
        {
            case State.Idle:
                Wander();

                //if player is detected
                if (percept.InAggroRange())
                {
                    //enter agro mode
                    state = State.Aggro;
                    waiting = false;
                }
                break;

            case State.Aggro:
                //look at player
                PerceiveFlip();
                if (!percept.InAggroRange())
                {
                    state = State.Idle;
                }
                else if (!(Blocked()))
                {
                    // An unblocked wolf lunges only when in attack range and off cooldown,
                    // otherwise it chases.
                    if(percept.InAttackRange() && Time.time >= lungeTime + lungeCooldown)
                        state = State.Lunge;
                    else
                    {
                        state = State.Chase;
                        waiting = false;
                    }
                }
                else if(waiting)
                {
                    // Blocked while already waiting: once the one-second wait has counted past
                    // zero, the wolf turns around and runs for two seconds.
                    if(timer < 0)
                    {
                        FlipDirection();
                        state = State.Run;
                        timer = 2;
                        waiting = false;
                    }
                }
                else
                {
                    // On the first blocked frame, a facing wall allows a hop with probability
                    // hopChance; any other block, or a failed roll, starts the one-second wait.
                    if (Random.value <= hopChance && FacingWall())
                        state = State.Lunge;
                    else
                    {
                        waiting = true;
                        timer = 1;
                    }
                }
                // Input is zeroed on every Aggro frame, even on frames that switch to another
                // state.
                move.Move(0);
                break;
            case State.Chase:
                PerceiveFlip();
                // Blocked suppresses the lunge here, so a wall is handled by the FacingWall branch
                // through Aggro instead.
                if (percept.InAttackRange() && Time.time >= lungeTime + lungeCooldown && !Blocked())
                {
                    move.Move(0);
                    state = State.Lunge;
                }
                else if (FacingEdge())
                {
                    // An edge gets the same hop-or-hesitate choice as a wall, except that no
                    // facing check is needed before the lunge.
                    if(waiting)
                    {
                        if(timer < 0)
                        {
                            FlipDirection();
                            state = State.Run;
                            timer = 2;
                            waiting = false;
                        }
                    }
                    else
                    {
                        if (Random.value <= hopChance)
                            state = State.Lunge;
                        else
                        {
                            waiting = true;
                            timer = 1;
                        }
                    }
                }
                else if (FacingWall())
                {
                    state = State.Aggro;
                    waiting = false;
                }
                else if (!percept.InAggroRange())
                {
                    state = State.Idle;
                }
                else
                {
                    move.Move(move.Direction);
                }
                break;
            case State.Lunge:
                // StartJump returning true marks the takeoff frame, so the timestamp, animation,
                // sound and turn toward the player happen only once per lunge.
                if(move.StartJump())
                {
                    lungeTime = Time.time;
                    anim.Play("WolfAttack");
					SoundManager.Play3DSound(attackSound, transform);
                    move.Move(percept.direction());
                }
                move.Move(move.Direction * 2);
                // The lunge ends once LUNGE_DELAY has passed and the wolf is grounded again; for
                // example, if it lands after 0.5 s, it returns to Chase then.
                if(Time.time - lungeTime >= LUNGE_DELAY && move.isGrounded)
                {
                    state = State.Chase;
                    waiting = false;
                }
                break;
            case State.Hit:
                move.Move(0);
                // The stagger lasts invinDuration seconds from hitTime, the same span used for the
                // knockback.
                if(Time.time >= hitTime + invinDuration)
                {
                    state = State.Aggro;
                    waiting = false;
                }
                break;
            case State.Death:
                if(Time.time >= deathTime + deathDuration)
                {
                    loot.Drop(transform.position);
                    Destroy(gameObject);
                }
                break;
            case State.Run:
                move.Move(move.Direction);
                if (!percept.InAwareRange())
                {
                    state = State.Idle;
                }
                else if(percept.OnLevel() && timer < 0)
                {
                    state = State.Aggro;
                    waiting = false;
                }
                else if(Blocked())
                {
                    state = State.Aggro;
                    waiting = false;
                }
				break;
        }
        // The speed swap runs after the switch, so a state change this frame takes effect on the
        // cap at once.
        if(state == State.Lunge)
        {
            move.maxSpeed.x = lungeSpeed;
        }
        else
        {
            move.maxSpeed.x = defaultSpeed;
        }
    }

    public override float Damage(float damage, DamageType damType, float sourceX)
    {
        float finalDamage = base.Damage(damage, damType, sourceX);
        // The weakness multiplier for this damage type decides whether the wolf staggers.
        float mult = weaknesses.getMultiplier(damType);
        if(finalDamage > 0)
        {
            // Both branches do the same thing: any multiplier above 0.9 on a hit that dealt damage
            // plays the hit animation and knocks the wolf back, unless it is already dying; a
            // multiplier of 0.9 or less deals damage without a stagger.
            if (mult > 1.5f)
            {
                if (state != State.Death)
                {
                    anim.Play("WolfHit");
                    state = State.Hit;
                    // The knockback points away from the source: with the wolf at x=12 and the
                    // source at x=10, dir is 1.
                    float dir = (transform.position.x > sourceX) ? 1 : -1;
                    move.KnockBack(dir, invinDuration, 1f);
                }
            }
            else
            if (mult > 0.9f && state != State.Death)
            {
                anim.Play("WolfHit");
                state = State.Hit;
                float dir = (transform.position.x > sourceX) ? 1 : -1;
                move.KnockBack(dir, invinDuration, 1f);
            }
        }
        return finalDamage;
    }

    protected override void Die()
    {
        deathTime = Time.time;
        SoundManager.Play3DSound(deathSound, transform);
        anim.Play("WolfDeath");
        // Disabling the collider keeps the corpse out of further collisions during the death wait.
        GetComponent<Collider2D>().enabled = false;
        state = State.Death;
    }
}
