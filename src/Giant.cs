using UnityEngine;

/// <summary>
/// Giant enemy whose hit-stun shrinks with each hit taken inside the diminishing window, so
/// repeated hits cannot keep it stunned forever.
/// </summary>
public class Giant : Enemy {

	public enum State { Idle, Aware, Attack, Chase, Hit, Death}


	EnemyMelee attack;

	public GameObject[] attacks;


	public int activeAttack;

	//variables for hitting
	private int hits;
	private float hitRemaining;
	
	private State state;

	//diminishing returns
	public float DiminishingDuration = 5;
	
	public float hitDuration = 2;



	// Use this for initialization
	public override void Start () {
		attack = GetComponentInChildren<EnemyMelee>();
		base.Start ();
	}
	
	// Update is called once per frame
	public override void Update () {

		//necessary for all enemies
		base.Update ();

		if(hits > 0)
		{
			// The hit counter resets only once DiminishingDuration seconds pass since the last
			// hit, restoring full stun length.
			if(Time.time - hitTime > DiminishingDuration)
				hits = 0;
		}

		//count down timer while knocked down
		hitRemaining-=Time.deltaTime;


		anim.SetFloat("SpeedX", Mathf.Abs(move.Speed.x));
		

		
		// Idle leads to Aware; Aware branches to Attack or Chase; Hit always returns to Aware once
		// hitRemaining runs out.
		switch(state)
		{
		case State.Idle:
		{
			//stop moving and check if we can see the player
			move.Move(0);
			if(percept.InAwareRange())
				state = State.Aware;
			break;
		}
		case State.Aware:
		{
			//stop moving, check if we can see and are attacking the player
			move.Move (0);
			PerceiveFlip();

			if(percept.InAttackRange())
				state = State.Attack;
			else if(percept.InAggroRange() && !Blocked())
				state = State.Chase;
			break;
		}
		case State.Attack:
		{
			// While an attack animation is running the giant keeps its facing and state; it only
			// re-checks range between swings.
			if(!attack.isAttacking)
			{

			PerceiveFlip();
				move.Move(0);
				if(!percept.InAttackRange())
					state = State.Aware;
				
				else if(attack.Attack())
				{
					//triggers attack animation
					anim.Play("Giant Attack");
				}


			}
			break;
		}
		case State.Chase:
			//flip direction if necessary
			PerceiveFlip();
			//if we can't see them, stop
			if(!percept.InAggroRange() || Blocked())
			{
				move.Stop();
				move.Move (0);
				state = State.Aware;
			}
				
			else if(percept.InAttackRange())
			{
				move.Move(0);
				state = State.Attack;
			}
			else{
				move.Move (move.Direction);
			}
			break;
			
		case State.Hit:
			move.Move (0);
			// hitRemaining is counted down every frame in Update, so leaving Hit depends only on
			// the value set in Damage.
			if(hitRemaining<=0)
				state = State.Aware;
			break;
		case State.Death:
		{
			if(Time.time >= deathTime + deathDuration)
			{
				loot.Drop(transform.position);
				Destroy(gameObject);
			}
			break;
		}
		}
	}

	public void EnableCollider()
	{
		// Animation event; the hitbox is not switched on if a hit interrupted the swing.
		if(state != State.Hit)
			attack.StartEffect();
		
	}
	
	public void DisableCollider()
	{
		attack.DisableCollider();
	}

	public void EndAttack()
	{
		attack.EndAttack();	
	}

	/// <summary>
	/// Stun scale by prior hits: 0 gives 1, 1 gives .66, 2 gives .33, and 3 or more gives 0, which
	/// skips the stagger entirely.
	/// </summary>
	public override float Damage(float damage, DamageType damType, float sourceX)
	{
		float hitMultiplier = 0;

		switch(hits){
		case 0: hitMultiplier = 1f;
			break;
		case 1: hitMultiplier = .66f;
			break;
		case 2: hitMultiplier = .33f;
			break;

		}

		float dmg = base.Damage(damage, damType, sourceX);
		float weakness = weaknesses.getMultiplier(damType);
		if(dmg>0 && health > 0 && hitMultiplier>0)
		{
			if(weakness > 1.5f)
			{
				
				//triggers hurt animation
				anim.Play("Giant Crit");
				//turns off attacks, sets state to hit
				attack.EndAttack();
				state = State.Hit;
				//sets up diminishing returns
				hits+=1;
				// Crits stun 25% longer; with hitDuration 2, a second crit gives .66*2*1.25 = 1.65
				// seconds.
				hitRemaining=hitMultiplier*hitDuration*1.25f;
			}
			else if(weakness > 0.9f)
			{
				//triggers hurt animation
				anim.Play("Giant Hit");
				//turns off attacks, sets state to hit
				attack.EndAttack();
				state = State.Hit;
				//sets up diminishing returns
				hits+=1;
				hitRemaining=hitMultiplier*hitDuration;

			}
		}
		return dmg;
	}


	protected override void Die ()
	{
		deathTime = Time.time;	
		SoundManager.Play3DSound (deathSound, transform);
		anim.Play ("Death");
		// Disabling the collider stops further hits while the death animation plays.
		GetComponent<Collider2D> ().enabled = false;
		state = State.Death;
	}
}
