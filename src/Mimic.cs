using UnityEngine;

/// <summary>
/// Chest-like enemy that stays hidden and still until it is damaged or touched by the player. Then
/// WakeUp turns it to face the player and plays Spotted. StartAttack sets the Attack state, in
/// which it walks in its facing direction. On death it disables its colliders and drops loot once
/// after deathDuration.
/// </summary>
public class Mimic : Enemy {

	private enum State {Hidden, Spotted, Attack, Hit, Death};

	private State state;
	private bool dead;
	private EnemyMelee attack;

	#region Sound

	public AudioClip awaken;

	#endregion

	public override void Start () {
		base.Start();
		attack = GetComponentInChildren<EnemyMelee>();
	}

	public override void Update () {
		base.Update();
		switch (state) {
		case State.Hidden:
			move.Move (0);
			break;
		case State.Attack:
			PerceiveFlip();
			move.Move (move.Direction);
			break;
		case State.Spotted:
			break;
		case State.Hit:
			break;
		case State.Death:
			// The dead flag makes the loot drop happen once, while IsDead is set on every Death
			// frame.
			if (!dead && Time.time >= deathTime + deathDuration) {
                loot.Drop(transform.position);
				dead = true;
			}
			anim.SetBool ("IsDead", true);
			break;
		}

	}

	#region Health and Status

	public override float Damage (float damage, DamageType damType, float sourceX) {
		if (state == State.Hidden) {
			WakeUp();
		}
		return base.Damage(damage, damType, sourceX);
	}

	/// <summary>
	/// Both the body collider and the melee hitbox go off, so a dead mimic neither takes nor deals
	/// contact hits.
	/// </summary>
	protected override void Die () {
		deathTime = Time.time;
		anim.Play ("Death");
		GetComponent<Collider2D>().enabled = false;
		state = State.Death;
		ColliderOff();
	}

	#endregion

	#region Animator Events

	public void ColliderOn() {
		attack.StartEffect();
	}

	public void ColliderOff() {
		attack.DisableCollider();
	}

	public void StartAttack() {
		if (state != State.Death) {
			state = State.Attack;
			anim.Play ("Attack");
		}
	}

	#endregion

	#region Hitbox Stuff

	public override void OnTriggerStay2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if (player) {
			player.Damage(this);
			if (state == State.Hidden) {
				WakeUp();
			}
		}
	}

	public void WakeUp() {
		// A negative product means the player is on the opposite side from the facing direction,
		// so it flips first.
		if (percept.direction() * move.Direction < 0) {
			FlipDirection();
		}
		// The flip can still run during Death, but the state and animation change is skipped.
		if (state != State.Death) {
			state = State.Spotted;
			anim.Play ("Spotted");
			SoundManager.Play3DSound(awaken, transform);
		}
	}

	#endregion
}
