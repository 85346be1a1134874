/*
 * A frost bear enemy run as a per-frame state machine. It sleeps until it is damaged or damages
 * the player. In Aggro it chooses between attacking, chasing at double speed, or charging, based
 * on perception ranges. The level offset to the target decides between the swipe and the uppercut.
 * The six public forwarding methods drive the two melee components, and Update waits on their
 * isAttacking flags before it decides again. After dying it waits deathDuration, then drops loot
 * and destroys itself.
 */
using UnityEngine;

public class FrostBear : Enemy
{
    public enum State { Sleep, Aggro, Chase, Charge, Swipe, Uppercut, Hit, Death };
    public State state;

	public AudioClip attackSound;
	public AudioClip uppercutSound;

    public EnemyMelee swipe;
    public EnemyMelee upper;

	// Update is called once per frame
	public override void Update () {
        base.Update();
        switch (state)
        {
            case State.Aggro:
                move.Move(0);
                PerceiveFlip();

                if (percept.InAttackRange())
                {
                    // An offset above 1.5 picks the uppercut, otherwise the swipe; for example,
                    // 2.0 leads to Uppercut and 1.2 to Swipe.
                    if (percept.LevelOffset() > 1.5f)
                        state = State.Uppercut;
                    else
                        state = State.Swipe;
                }
                else if (percept.InAggroRange())
                {
                    state = State.Chase;
                }
                else if(percept.InAwareRange())
                {
                    state = State.Charge;
                }
                break;

            // A charge moves at twice the normal input in the current facing until Blocked reports
            // an obstacle, then returns to Aggro to re-evaluate.
            case State.Charge:
                if (!Blocked())
                    move.Move(move.Direction * 2);
                else
                    state = State.Aggro;
                break;

            case State.Chase:
                PerceiveFlip();
                if (percept.InAttackRange())
                {
                    if (percept.LevelOffset() > 1.5f)
                        state = State.Uppercut;
                    else
                        state = State.Swipe;
                }
                else if(percept.InAggroRange())
                {
                    // Inside aggro range but outside attack range, the bear closes in at double
                    // input without changing state.
                    move.Move(move.Direction * 2);
                }
                else if(percept.InAwareRange())
                {
                    state = State.Charge;
                }
                else
                {
                    state = State.Aggro;
                }
                break;

		case State.Sleep:
				move.Move (0);
				break;

            case State.Swipe:
                move.Move(0);
                // A new swipe is considered only after the previous one has finished; until then
                // the bear just stands still.
                if (!swipe.isAttacking)
                {
                    PerceiveFlip();
                    move.Move(0);
                    // The Swipe state keeps swiping only while the offset is below 1, so there is
                    // a band with Aggro's 1.5 threshold: at an offset of 1.2, Aggro picks Swipe,
                    // then Swipe sees 1.2 and hands over to Uppercut, which attacks because 1.2 is
                    // at least 1.
                    if (!percept.InAttackRange())
                        state = State.Aggro;
                    else if (percept.LevelOffset() < 1)
                    {
						// The animation and sound start only when Attack reports success; a
						// refused attack leaves the state unchanged and is retried next frame.
						if(swipe.Attack ()){
							anim.Play("Swipe");
							SoundManager.Play3DSound(attackSound, transform);
						}
					}
                    else
                        state = State.Uppercut;
                }
               break;

            case State.Uppercut:
                    move.Move(0);
                // This mirrors Swipe: the uppercut repeats while the offset is at least 1, and the
                // bear drops back to Swipe below that or to Aggro when out of range.
                if (!upper.isAttacking)
                    {
                        PerceiveFlip();
                        move.Move(0);
                        if (!percept.InAttackRange())
                            state = State.Aggro;
                        else if (percept.LevelOffset() >= 1)
                    {
						if(upper.Attack())
						{
							anim.Play ("Upper");
							SoundManager.Play3DSound(uppercutSound, transform);
						}
					}
                        else
                            state = State.Swipe;
                    }
                    break;

            case State.Death:
                move.Move(0);
                // The corpse stays for deathDuration seconds after Die recorded deathTime, then
                // drops loot and is removed.
                if (Time.time >= deathTime + deathDuration)
                {
                    loot.Drop(transform.position);
                    Destroy(gameObject);
                }
                break;
        }
	}

    public override int DamagePlayer(CharacterClass player)
    {
        // Hurting the player also wakes a sleeping bear and starts its walk animation before the
        // normal damage is applied.
        if (state == State.Sleep)
        {
            anim.Play("Walk");
            state = State.Aggro;
        }
        return base.DamagePlayer(player);
    }

    /// <summary>
    /// On starts the melee effect, Off disables its collider, and End finishes the attack whose
    /// isAttacking flag Update waits on; the Upper trio below does the same for the uppercut.
    /// </summary>
    public void SwipeOn()
    {
        swipe.StartEffect();
    }

    public void SwipeOff()
    {
        swipe.DisableCollider();
    }

    public void SwipeEnd()
    {
        swipe.EndAttack();
    }

    public void UpperOn()
    {
        upper.StartEffect();
    }

    public void UpperOff()
    {
        upper.DisableCollider();
    }

    public void UpperEnd()
    {
        upper.EndAttack();
    }

    public override float Damage(float damage, DamageType damType, float sourceX)
    {
        float amount = base.Damage(damage, damType, sourceX);
        // Damage is applied first, and then any hit, even one that deals nothing, wakes a sleeping
        // bear.
        if (state == State.Sleep)
        {
            anim.Play("Walk");
            state = State.Aggro;
        }
        return amount;
    }

    protected override void Die()
    {
        deathTime = Time.time;
        SoundManager.Play3DSound(deathSound, transform);
        // Disabling the collider during the death wait stops the body from colliding while the
        // Death state counts down.
        GetComponent<Collider2D>().enabled = false;
        state = State.Death;
    }
}
