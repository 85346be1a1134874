/*
 * Drives a goblin that starts surprised, then flees the player and steals any gold pickups it
 * touches. Its collider stays off until surpriseTime runs down, and then it switches to Run. Hits
 * knock it away from the source into Hit until the invincibility window ends. On death it drops
 * its loot, with the gold fixed to its scaled stolen total if it stole any.
 */
using UnityEngine;

public class Goblin : Enemy {

	public enum State { Awake, Run, Hit, Death }
	
	public State state;

	public AudioClip surpiseSound;
	public AudioClip stealSound;

	public float surpriseTime = 1;
	public float goldMultiplier = 1f;

	int stolenGold;


	// Use this for initialization
	public override void Start () {
		anim = GetComponent<Animator>();
		GetComponent<Collider2D>().enabled = false;
		SoundManager.Play3DSound(surpiseSound, transform);
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {

		//necessary for all enemies
		base.Update ();

		switch(state)
		{
		case State.Awake:
		{
			//goblin is surprised and will not run away from the player during this time
			surpriseTime -= Time.deltaTime;
			// surpriseTime is the public field itself and is counted down in place.
			if(surpriseTime <=0)
			{
				state = State.Run;
				GetComponent<Collider2D>().enabled = true;
				PerceiveFlip();

			}
			break;
		}
		case State.Run:
		{
			PerceiveFlip();
			move.Move(move.Direction);
			if(Blocked())
			{
				move.StartJump();
			}
			break;
		}
		case State.Hit:
			move.Move(0);
			if(Time.time >= hitTime + invinDuration)
			{
				state = State.Run;
			}
			break;
		case State.Death:
		{
			if(Time.time >= deathTime + deathDuration)
			{
				//scale the stolen gold and drop it
				if(stolenGold>0)
				{
					// Example: 25 stolen gold with goldMultiplier 1.5 gives FloorToInt(37.5) = 37.
					// Setting both min and max to it makes the drop exactly 37.
					stolenGold = Mathf.FloorToInt(stolenGold * goldMultiplier);
					loot.minGoldDrop = stolenGold;
					loot.maxGoldDrop = stolenGold;
				}
				loot.Drop(transform.position);
				Destroy(gameObject);
			}
			break;
		}
		}
	}


	//flip away from player
	protected override bool PerceiveFlip ()
	{
		//if facing the player, flip
		if(percept.direction()*move.Direction  > 0)
		{
			// Matching signs mean it faces the player, so it flips to face away.
			move.Flip();
			return true;
		}
		return false;
	}

	//steal nearby gold
	public override void OnTriggerStay2D(Collider2D other)
	{
		base.OnTriggerStay2D (other);
		Pickup pickup =other.GetComponent<Pickup>();
		if(pickup!=null && pickup.type == ItemType.Gold)
		{
			anim.Play("Pickup");
			SoundManager.Play3DSound(stealSound, transform);
			stolenGold+=pickup.valueGold;
			Destroy(pickup.gameObject);
		}
	}
	
	public override float Damage(float damage, DamageType damType, float sourceX)
	{
		float dmg = base.Damage(damage, damType, sourceX);
		float weakness = weaknesses.getMultiplier(damType);
		// Both branches react the same way, so any weakness above 0.9 interrupts the goblin, and a
		// dead goblin is never put back into Hit.
		if(dmg>0)
		{	
			if(weakness > 1.5f)
			{
				if(state != State.Death){
					anim.Play("Hit");
					state = State.Hit;
					float dirX = (transform.position.x > sourceX)?1 : -1;
					move.KnockBack(dirX, invinDuration);
				}
			}
			else if(weakness > 0.9f)
			{
				if(state != State.Death)
				{
					anim.Play("Hit");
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
		anim.Play ("Death");
		GetComponent<Collider2D> ().enabled = false;
		state = State.Death;
	}
}
