/*
 * Hangs asleep until the player's x comes within threatenRange, then warns, and drops once within
 * fallRange. After landing it plays its death animation and is destroyed deathDuration seconds
 * later. Once it falls, the range checks stop, so the fall can't be undone.
 */
using UnityEngine;

public class icicle : Hazard {

	public int threatenRange = 50;
	public int fallRange = 25;
	bool falling = false;
	public AudioClip fallSound;
	public AudioClip deathSound;
	public Movement move;
	private State state = State.Sleep;
	private float deathTime;
	private float deathDuration = 0.667f;
	Animator anim;

	void Start () {
		anim = GetComponent<Animator> ();

		move.Init (this.gameObject);
	}

	void Update () {

		switch (state) {
		case State.Sleep:
			anim.Play ("Sleep");
			break;
		case State.Threaten:
			anim.Play ("Threaten");
			break;
		case State.Fall:
			if (!falling) {
				anim.Play ("Sleep");
				SoundManager.PlaySound (fallSound);
				falling = true;
			}
			move.Move (0f);
			if (move.isGrounded) {
				Die ();
			}
			break;
		case State.Death:
			if (Time.time >= deathTime + deathDuration) {
				Destroy (gameObject);
			}
			break;
		}


		// Both bounds are strict. With the defaults, a player 30 units away sets Threaten and one
		// 20 units away sets Fall.
		if (!falling) {
			if (PartyManager.GetPlayerPosition ().x < transform.position.x + threatenRange) {
				if (PartyManager.GetPlayerPosition ().x > transform.position.x - threatenRange) {
					state = State.Threaten;
					if (PartyManager.GetPlayerPosition ().x < transform.position.x + fallRange) {
						if (PartyManager.GetPlayerPosition ().x > transform.position.x - fallRange) {
							state = State.Fall;
						}
					}
					return;
				}
			}
			state = State.Sleep;
		}
	}
	
	void Die (){
		deathTime = Time.time;
		SoundManager.PlaySound (deathSound);
		anim.Play ("Die");
		GetComponent<Collider2D>().enabled = false;
		state = State.Death;
	}

	void OnDrawGizmos (){
		move.OnDrawGizmos ();
	}

	private enum State{
		Sleep, Threaten, Fall, Death
	}
}
