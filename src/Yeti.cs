/*
 * Yeti enemy with a melee child attack and a ranged child attack, driven by a public State field
 * that Update advances each frame and the callbacks EnableCollider, DisableCollider, EndAttack and
 * Fire advance between frames. It idles until the player is in awareness range, then stabs in
 * attack range, chases within aggro range, or throws from further away. The attacking flag blocks
 * new decisions in Attack and Spit until EndAttack clears it. During Chase, timer and inAction
 * time its reactions to walls and edges, and Run is a timed retreat. Damage staggers it for
 * invinDuration, and Death waits deathDuration before loot and destruction.
 */
using UnityEngine;

public class Yeti : Enemy {
    private EnemyMelee meleeAttack;
    private EnemyRanged ranged;
    /// <summary>
    /// Countdown in seconds, decremented every frame; Chase uses it to pause at walls and Run uses
    /// it for its minimum length.
    /// </summary>
    float timer = 0f;
    /// <summary>
    /// Set while Chase is pausing at a wall or has committed to walking off an edge.
    /// </summary>
    bool inAction = false;
    /// <summary>
    /// True from the start of a stab or throw until EndAttack; while it is set, Attack and Spit
    /// skip their decisions.
    /// </summary>
    bool attacking = false;
    public State state;

    public enum State {
        Idle,
        Aware,
        Attack,
        Chase,
        Spit,
        Hit,
        Death,
        Run
    };

    /// <summary>
    /// The child attacks are found before base.Start runs; only the ranged one is initialized here.
    /// </summary>
    public override void Start() {
        ranged = GetComponentInChildren<EnemyRanged>();
        meleeAttack = GetComponentInChildren<EnemyMelee>();
        ranged.Init(this);
        base.Start ();
    }

    public void EnableCollider() {
        // A staggered yeti does not start the melee effect.
        if (state != State.Hit) {
            meleeAttack.StartEffect();
        }
    }
    public void DisableCollider() {
        meleeAttack.DisableCollider();
    }

    public void EndAttack () {
        meleeAttack.EndAttack();
        attacking = false;
    }
    public void Fire () {
        if (state != State.Hit) {
            ranged.Fire();
        }
    }

    public override void Update() {
        base.Update();
        // The animator speed parameter ignores direction.
        anim.SetFloat("SpeedX", Mathf.Abs(move.Speed.x));
        timer -= Time.deltaTime;
        switch (state) {
        case State.Idle:
            move.Move(0f);
            if (percept.InAwareRange()) {
                state = State.Aware;
            }
            break;
        case State.Aware:
            move.Move(0f);
            PerceiveFlip();
            // Aware checks attack range first, then chases if in aggro range and not blocked, then
            // spits if on the same level and not blocked; otherwise it stays Aware.
            if (percept.InAttackRange()) {
                state = State.Attack;
            } else if (percept.InAggroRange() && !Blocked()) {
                state = State.Chase;
            } else if (percept.OnLevel() && !Blocked()) {
                state = State.Spit;
            }
            break;
        case  State.Attack:
            move.Move(0f);
            if (!attacking) {
                PerceiveFlip();
                if (!percept.InAttackRange()) {
                    if (percept.InAggroRange()) {
                        state = State.Chase;
                    } else {
                        state = State.Aware;
                    }
                } else {
                    // Stabs only when meleeAttack.Attack() allows it; otherwise it stands and
                    // retries next frame.
                    if (meleeAttack.Attack()) {
                        anim.Play("Stab");
                        attacking = true;
                    }
                }
            }
            break;
        case  State.Chase:
            // Stops by default; only the branches below move it forward.
            move.Move(0f);
            PerceiveFlip();
            // State changes made here still let the movement logic below run this frame.
            if (percept.InAttackRange()) {
                state = State.Attack;
            } else if (!percept.InAggroRange()) {
                state = State.Spit;
            }
            // Moves only while LevelOffset is below 1; otherwise it stands still.
            if (percept.LevelOffset() < 1f) {
                // At a wall it waits: timer is set to 1 here, and once it drops below 0, about a
                // second later, it turns and runs the other way for at least 2 seconds.
                if (FacingWall()) {
                    if (!inAction) {
                        timer = 1f;
                        inAction = true;
                    } else if (timer < 0f) {
                        FlipDirection();
                        inAction = false;
                        state = State.Run;
                        timer = 2f;
                    }
                } else if (FacingEdge()) {
                    // At an edge it commits to walking off with a 25% chance, otherwise it turns
                    // and runs; once committed it keeps walking each frame.
                    if (!inAction) {
                        if (Random.value <= 0.25f) {
                            inAction = true;
                        } else {
                            FlipDirection();
                            state = State.Run;
                            timer = 2f;
                        }
                    } else {
                        move.Move(move.Direction);
                    }
                } else { // normal behavior
                    // Open ground clears any pending wall or edge decision.
                    inAction = false;
                    move.Move(move.Direction);
                }
            }
            break;
        case State.Spit:
            move.Move(0f);
            if (!attacking) {
                if (percept.InAttackRange()) {
                    state = State.Attack;
                } else if (percept.InAggroRange()) {
                    state = State.Chase;
                } else if (!percept.InAwareRange() || percept.LevelOffset() > 2f) {
                    state = State.Idle;
                } else {
                    // Otherwise throws, which sets attacking if ranged.Attack() allows it.
                    ThrowAttack();
                }
            }
            PerceiveFlip();
            break;
        case State.Hit:
            // The stagger lasts invinDuration from hitTime, after which it reassesses from Aware.
            if (Time.time >= hitTime + invinDuration) {
                state = State.Aware;
            }
            break;
        case State.Death:
            // The loot drop and destruction wait deathDuration after the deathTime that Die
            // recorded.
            if (Time.time >= deathTime + deathDuration) {
                loot.Drop(transform.position);
                Destroy(gameObject);
            }
            break;
        case State.Run:
            // Retreats; after two seconds Run ends once it is within 1 level offset, or sooner when
            // blocked.
            move.Move(move.Direction);
            if (Mathf.Abs(percept.LevelOffset()) <= 1f && timer < 0f) {
                state = State.Aware;
            } else if (Blocked()) {
                state = State.Aware;
            }
            break;
        }
    }

    public override float Damage(float damage, DamageType damType, float sourceX)
    {
        var final =  base.Damage(damage, damType, sourceX);
        var multiplier = weaknesses.getMultiplier(damType);
        // A damaging hit cancels the melee attack and staggers it whenever the weakness multiplier
        // is above 0.9, in either branch; at 0.9 or below there is no stagger.
        if (state != State.Death && final > 0f)
        {
                if (multiplier > 1.5f) {
                    meleeAttack.EndAttack();
                    state = State.Hit;
                } else if (multiplier > 0.9f) {
                    meleeAttack.EndAttack();
                    state = State.Hit;
                }
        }
        return final;
    }

    private bool ThrowAttack() {
        // Always returns false; the throw shows up only through attacking and the animation.
        if (state != State.Hit && ranged.Attack()) {
            attacking = true;
            anim.Play("Throw");
        }
        return false;
    }


    protected override void Die()
    {
        // Records deathTime for the Death state's timer and disables the collider.
        deathTime = Time.time;
        SoundManager.Play3DSound(deathSound, transform);
        anim.Play("Death");
        GetComponent<Collider2D>().enabled = false;
        state = State.Death;
    }

}
