/*
 * Runs a wolf as a state machine. It wanders while idle, chases inside aggro range, and lunges by
 * jumping at the player when in attack range and off cooldown. At a wall, or at an edge it does
 * not hop, it waits one second on timer, then turns and retreats in Run for two seconds. Each
 * frame ends by doubling the mover's max horizontal speed during Lunge and restoring the default
 * otherwise.
 */
using UnityEngine;

public class Wolf : Enemy {

	public enum State { Idle, Aggro, Chase, Lunge, Hit, Death, Run }
	
	
	public State state;
	public AudioClip attackSound;
	
	private const float LUNGE_DELAY = 0.2f;
	public float lungeCooldown = 1;
	private float hopChance = 0.75f;
	private float lungeSpeed;
	private float defaultSpeed;
	protected float lungeTime;
	private float timer;
	private bool waiting;
	// Use this for initialization
	public override void Start () {
		base.Start();
		// Read after base.Start runs; lungeSpeed is twice the starting max speed.
		defaultSpeed = move.maxSpeed.x;
		lungeSpeed = move.maxSpeed.x*2;
	}
	
	// Update is called once per frame
	public override void Update () {

		//necessary for all enemies
		base.Update ();
		// Counts down every frame and can go negative; it is only read after a wait or retreat has
		// set it.
		timer -= Time.deltaTime;

		anim.SetFloat("SpeedX", Mathf.Abs(move.Speed.x));
		
		switch(state)
		{
		case State.Idle:
		{
			//wander and check if we can see the player
			Wander();
			if(percept.InAggroRange())
			{
				state = State.Aggro;
				waiting = false;
			}
			break;
		}
		case State.Aggro:
		{
			PerceiveFlip ();
			
			if (!percept.InAggroRange ()) {
				state = State.Idle;
			} else if (!Blocked ()) {
				// A lunge needs attack range and a finished cooldown. For example, a lunge at 10 s
				// with a cooldown of 1 allows the next one from 11 s.
				if (percept.InAttackRange () && Time.time >= lungeTime + lungeCooldown)
					state = State.Lunge;
				else {
					state = State.Chase;
					waiting = false;
				}
			} else {
				//at first wall
				if (waiting) {
					// The first blocked frame starts a one-second wait; if the wolf is still
					// blocked when it ends, it turns and runs for two seconds.
					if (timer < 0) {
						FlipDirection ();
						state = State.Run;
						timer = 2f;
						waiting = false;
					}
					
				} else {
					//chance to hop at wall, if able - else wait for something to happen
					if (Random.value <= hopChance && FacingWall ())
						state = State.Lunge;
					else {
						waiting = true;	
						timer = 1f;
					}
				}
			}
			move.Move(0);
			break;
		}
		case State.Chase:
		{
			//flip direction if necessary
			PerceiveFlip();
			if(percept.InAttackRange() && Time.time >= lungeTime + lungeCooldown && !Blocked())
			{
				move.Move(0);
				state = State.Lunge;
			}
			//reached the edge of the platform
			else if(FacingEdge())
			{
 
				//hop over the edge most of the time, else wait and turn back
				if(waiting)
				{
					if(timer<0)
					{
 		                 FlipDirection();
						state = State.Run;
						timer = 2;
						waiting = false;
					}
					
				}
				else
				{
					//chance to hop at edge - else wait for something to happen
					if(Random.value <= hopChance)
						state = State.Lunge;
					else
					{
						waiting = true;	
						timer = 1;
					}
				}
				
			}
			else if(FacingWall())
			{
				state = State.Aggro;
				waiting = false;
			}
			else if(!percept.InAggroRange())
				state = State.Idle;
			else
				move.Move(move.Direction);

			
			break;
		}
		case State.Lunge:
		{
			if(move.StartJump())
			{
				lungeTime = Time.time;
				anim.Play("WolfAttack");
				SoundManager.Play3DSound(attackSound, transform);
				move.Move(percept.direction());
			}
			//move in the air
			move.Move(move.Direction*2);
			// LUNGE_DELAY stops the lunge from ending on the takeoff frame. If StartJump failed,
			// lungeTime is from an earlier lunge, so a grounded wolf returns to Chase at once.
			if(Time.time - lungeTime >= LUNGE_DELAY && move.isGrounded)
			{
				state = State.Chase;
				waiting = false;
			}
			break;
		}
		case State.Hit:
			move.Move(0);
			if(Time.time >= hitTime + invinDuration)
			{
				state = State.Aggro;
				waiting = false;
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
			if(!percept.InAwareRange())
				state = State.Idle;
			else if(percept.OnLevel() && timer <0)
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
		}
		if(state == State.Lunge)
			move.maxSpeed.x = lungeSpeed;
		else
			move.maxSpeed.x = defaultSpeed;
	}
	
	public override float Damage(float damage, DamageType damType, float sourceX)
	{
		float dmg = base.Damage(damage, damType, sourceX);
		float weakness = weaknesses.getMultiplier(damType);
		// The two branches are identical, so any weakness above 0.9 causes the same knockback,
		// while weaker hits only deal damage.
		if(dmg>0)
		{	
			if(weakness > 1.5f)
			{
				if(state != State.Death){
				anim.Play("WolfHit");
				state = State.Hit;
				float dirX = (transform.position.x > sourceX)?1 : -1;
				move.KnockBack(dirX, invinDuration);
				}
			}
			else if(weakness > 0.9f)
			{
				if(state != State.Death)
				{
				anim.Play("WolfHit");
				state = State.Hit;
				float dirX = (transform.position.x > sourceX)?1 : -1;
				move.KnockBack(dirX, invinDuration);
				}
			}
		}
		return dmg;
	}
	
	
	protected override void Die ()
	{
		deathTime = Time.time;	
		SoundManager.Play3DSound (deathSound, transform);
		anim.Play ("WolfDeath");
		GetComponent<Collider2D> ().enabled = false;
		state = State.Death;
	}
}
