/*
 * A giant archer enemy run as a per-frame state machine with two serialized ranged attacks, picked
 * at random. The attacking flag is set when an attack is chosen and cleared by FinishAttack;
 * FireShot launches whichever attack last started successfully. Staggers wear off with repetition:
 * each hit within DiminishingDuration of the last one shortens the Hit state, and after three such
 * hits no stagger happens until the count resets.
 */
using UnityEngine;

public class GiantArcher : Enemy {
    public enum State { Idle, Attack, Chase, Hit, Death };
    private State state;
    /// <summary>
    /// Number of staggering hits so far; Update clears it once DiminishingDuration seconds pass
    /// after hitTime.
    /// </summary>
    private int hits;
    /// <summary>
    /// Seconds left in the current stagger, decremented every frame and checked by the Hit state.
    /// </summary>
    private float hitRemaining;

    [SerializeField]
    private EnemyRanged highAttack;
    [SerializeField]
    private EnemyRanged lowAttack;
    /// <summary>
    /// Set only when an Attack call succeeds; FireShot fires from it.
    /// </summary>
    private EnemyRanged currentAttack;
    public float DiminishingDuration = 5;
    public float hitDuration = 2;

    /// <summary>
    /// While true, the Attack state neither moves nor picks a new attack.
    /// </summary>
    private bool attacking = false;

    /// <summary>
    /// True if either attack is cooling down, so a new attack waits for both.
    /// </summary>
    public bool OnCooldown
    {
        get { return (lowAttack.OnCooldown || highAttack.OnCooldown); }
    }

    public void EndAttack()
    {
        // Both attacks are ended because the caller does not track which one is running.
        highAttack.EndAttack();
        lowAttack.EndAttack();
    }

    // Use this for initialization
    public override void Start () {
        base.Start();
        lowAttack.Init(this);
        highAttack.Init(this);
    }
	
	// Update is called once per frame
	public override void Update () {
        base.Update();

        // For example, with DiminishingDuration at 5 and the last hit at t=10, the count resets on
        // the first frame after t=15.
        if (hits > 0 && Time.time - hitTime > DiminishingDuration)
            hits = 0;

        hitRemaining -= Time.deltaTime;

        anim.SetFloat("SpeedX", Mathf.Abs(move.Speed.x));
        switch (state)
        {
            case State.Idle:
                move.Move(0);

                // This turns around while the player is only in aware range; a negative product
                // means opposite signs, such as a player direction of -1 against a facing of 1.
                if(percept.InAwareRange() && percept.direction() * move.Direction < 0)
                {
                    FlipDirection();
                }
                if (percept.InAttackRange())
                {
                    state = State.Attack;
                }
                else if (percept.InAggroRange())
                {
                    state = State.Chase;
                }
                break;

            case State.Attack:
                if (!attacking)
                {
                    PerceiveFlip();
                    move.Move(0);
                    if (!percept.InAttackRange())
                    {
                        state = State.Chase;
                    }
                    else if(!OnCooldown)
                    {
                        // Each side has an even chance: Random.value of at least 0.5 tries the low
                        // attack, otherwise the high attack.
                        attacking = true;
                        //pick random attack
                        if (Random.value >= 0.5f)
                        {
                            if (lowAttack.Attack())
                            {
                                currentAttack = lowAttack;
                                anim.Play("LowAttack");
                            }
                        }
                        else
                        {
                            if (highAttack.Attack())
                            {
                                currentAttack = highAttack;
                                anim.Play("HighAttack");
                            }
                        }
                    }
                }
                break;

            case State.Chase:
                PerceiveFlip();
                if (Blocked())
                {

                }
                // Losing aggro range or being blocked stops the archer fully and returns it to
                // Idle rather than pushing on.
                if (!percept.InAggroRange() || Blocked())
                {
                    move.Stop();
                    move.Move(0);
                    state = State.Idle;
                }
                else if (percept.InAttackRange())
                {
                    move.Move(0);
                    state = State.Attack;
                }
                else
                {
                    move.Move(move.Direction);
                }
                break;

            case State.Hit:
                move.Move(0);
                // The stagger ends when the scaled duration set in Damage has counted down.
                if(hitRemaining <= 0)
                {
                    state = State.Idle;
                }
                break;

            case State.Death:
                if (Time.time >= deathTime + deathDuration)
                {
                    loot.Drop(transform.position);
                    Destroy(gameObject);
                }
                break;
        }
	}

    public void FinishAttack()
    {
        attacking = false;
    }

    public override float Damage(float damage, DamageType damType, float sourceX)
    {
        float mod = 0;
        // The stagger scale follows the hit count: 0 gives 1, 1 gives 0.66, 2 gives 0.33, and 3 or
        // more leaves 0, which means no stagger; with hitDuration 2 that is 2, 1.32 and 0.66
        // seconds.
        switch(hits)
        {
            case 0:
                mod = 1;
                break;
            case 1:
                mod = 0.66f;
                break;
            case 2:
                mod = 0.33f;
                break;
        }
        float amount = base.Damage(damage, damType, sourceX);
        float mult = weaknesses.getMultiplier(damType);

        // A stagger needs damage that landed, health left, a nonzero scale, and a weakness
        // multiplier above 0.9.
        if (amount > 0 && health > 0 && mod > 0 && mult > 0.9f)
        {
			anim.Play("Hit");
            // Any running attack is cancelled, so the hit interrupts it.
            EndAttack();
            state = State.Hit;
            hits++;
            hitRemaining = mod * hitDuration;
        }

        return amount;
    }

    public void FireShot()
    {
        // Skipping the shot in Hit means an attack interrupted by a stagger does not fire
        // afterwards.
        if (state != State.Hit)
        {
            currentAttack.Fire();
        }
    }

    protected override void Die()
    {
        deathTime = Time.time;
        SoundManager.Play3DSound(deathSound, transform);
		anim.Play ("GiantDeath");
        // Disabling the collider stops further hits during the death wait before loot drops.
        GetComponent<Collider2D>().enabled = false;
		state = State.Death;
    }
}
