using UnityEngine;

public class Snake : Enemy {
	
	/// <summary>
	/// Run is a two-second retreat after turning back from a wall or edge; it then ends when
	/// roughly level with the player, or sooner when blocked.
	/// </summary>
	private enum State { Idle, Aware, Attack, Chase, Spit, Hit, Death, Run }
	
	
	private State state;
	

	EnemyRanged spitAttack;
	EnemyMelee meleeAttack;
	float timer;
	bool inAction;

	// Use this for initialization
	public override void Start () {
		spitAttack = GetComponentInChildren<EnemyRanged>();
		meleeAttack = GetComponentInChildren<EnemyMelee>();
		spitAttack.Init(this);

		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {

		//necessary for all enemies
		base.Update ();
		// Shared timer for the wall wait in Chase and the retreat in Run; it may go negative and is
		// only read after being set.
		timer-=Time.deltaTime;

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
			else if(percept.OnLevel() && !Blocked())
				state = State.Spit;
			break;
		}
		case State.Attack:
		{
			move.Move(0);
			if(!meleeAttack.isAttacking)
			{
				
				PerceiveFlip();				
				if(!percept.InAttackRange())
				{
					if(percept.InAggroRange())
						state = State.Chase;
					else
						state = State.Aware;
				}
				
				else if(meleeAttack.Attack())
				{
					//triggers attack animation
					anim.Play("SnakeAttack");
				}
				
				
			}
			break;
		}
		case State.Chase:
			//flip direction if necessary
			move.Move(0);
			PerceiveFlip();
			if(percept.InAttackRange())
				state = State.Attack;
			//if out of chase range, spit instead
			else if(!percept.InAggroRange())
				state = State.Spit;

			//only move while roughly level with the player
			if(percept.LevelOffset() <1)
			{
				//turn back when we hit a wall
				if(FacingWall())
				{
					// At a wall, it waits one second before turning back and retreating for two.
					if(!inAction)
					{
						timer = 1;
						inAction = true;
					}
					else if(timer<0)
					{
						FlipDirection();
						inAction = false;
						state = State.Run;
						timer = 2;
					}
				}
				else if(FacingEdge())
				{
					//flip 3/4 times when facing a falling edge
					if(!inAction)
					{
						// At an edge there is a 1 in 4 chance to commit and keep walking;
						// otherwise it turns and retreats.
						if(Random.value <= 0.25f)
							inAction = true;
						else
						{
							FlipDirection();
							state = State.Run;
							timer = 2;
						}
					}
					else
						move.Move(move.Direction);
				}
				else
				{
					inAction = false;
					move.Move (move.Direction);
				}
			}
			break;
		case State.Spit:
		{
			//stand still fire projectile
			move.Move(0);
			
			//when in melee range, charge player
			if(percept.InAttackRange())
				state = State.Attack;
			else if(percept.InAggroRange())
				state = State.Chase;
			//go idle when beyond perceptual range
			else if(!percept.InAwareRange() || percept.LevelOffset()>2)
				state = State.Idle;
				//shoot at player
			else 
				Spit();

			//flip direction if necessary
			PerceiveFlip();
			
			
			break;
		}
		case State.Hit:
			if(Time.time >= hitTime + invinDuration)
			{
				state = State.Aware;
			}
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
		case State.Run:
		{
			move.Move(move.Direction);
			if(Mathf.Abs(percept.LevelOffset()) <=1 && timer < 0)
				state = State.Aware;
			else if(Blocked())
				state = State.Aware;
			break;
		}
		}
	}

	//starts the spit animation if the attack is ready; always returns false
	bool Spit()
	{
		if( state != State.Hit)
		{
			if(spitAttack.Attack())
			{
				anim.Play("Spit");
			}
		}
		return false;
	}
	
	//launch the projectile (called from the spit animation)
	public void Fire()
	{
		// Animation event; a hit landing mid-animation cancels the projectile.
		if( state != State.Hit)
			spitAttack.Fire();
	}
	
	
	
	//functions for animation
	public void EnableCollider()
	{
		if(state != State.Hit)
			meleeAttack.StartEffect();
		
	}
	
	public void DisableCollider()
	{
		meleeAttack.DisableCollider();
	}
	
	public void EndAttack()
	{
		meleeAttack.EndAttack();	
	}
	
	public override float Damage(float damage, DamageType damType, float sourceX)
	{
		float dmg = base.Damage(damage, damType, sourceX);
		float weakness = weaknesses.getMultiplier(damType);
		// The Death check stops a final blow from pulling the snake out of its death state.
		if(state != State.Death && dmg>0)
		{
			if(weakness > 1.5f)
			{

				//triggers hurt animation
				anim.Play("SnakeHurt");			
				//turns off attacks, sets state to hit
				meleeAttack.EndAttack();
				state = State.Hit;
			}
			else if(weakness > 0.9f)
			{
				
				//triggers hurt animation
				anim.Play("SnakeHurt");
				//turns off attacks, sets state to hit
				meleeAttack.EndAttack();
				state = State.Hit;
			}
		}
		return dmg;
	}
	
	
	protected override void Die ()
	{
		deathTime = Time.time;	
		SoundManager.Play3DSound (deathSound, transform);
		anim.Play ("SnakeDeath");
		GetComponent<Collider2D> ().enabled = false;
		state = State.Death;
	}

}
