/*
 * Runs a two-phase giant boss as a state machine, stepped by Update and by the event methods Jump,
 * EndJump, Launch, EndClub and EndTransition. In Walk it paces toward xMin or xMax, jumping and
 * turning at each edge, and clubs when the player is in range. In Phase3 it also throws. Phase
 * picks the Movement, attack value and animation suffix. After each landing, CheckTransition moves
 * it to Phase3 once health is below half. EndDeath destroys it and calls handler.Release.
 */
using UnityEngine;

public class GiantBoss : Boss, DamageSource {

	public enum State {Walk, Launch, Jump, Club, Wait, Die}
	public enum Phase {Phase1, Phase3}

	public GameObject[] attackParts;
	public PlayerPercept percept;

	public State state = State.Wait;
	public Phase phase;

	private float direction = -1f;
	[HideInInspector]
	public float xMin;
	[HideInInspector]
	public float xMax;
	public float edgeTollerance = 250f;
	private float attackTimer;

	public GiantHandler handler;
	public BossProjectile projectile;
	public BossProjectile clubProj;
	public Movement phase1Move;
	public Movement phase2Move;

	public Vector3 offset;

	public int attackPhase1;
	public int attackPhase2;

	public int active = -1;

	/// <summary>
	/// Keeps at most one attack part active: it deactivates the previous index and activates index
	/// i. A negative i just turns the current part off.
	/// </summary>
	public void SetPart(int i) {
		if (active >= 0) {
			attackParts[active].SetActive(false);
		}
		active = i;
		if (active >= 0) {
			attackParts[active].SetActive(true);
		}
	}

	public override int GetAttack () {
		if (phase == Phase.Phase1) {
			return attackPhase1;
		} 
		return attackPhase2;
	}

	private Movement currentMove {
		get {
			if (phase == Phase.Phase1) {
				return phase1Move;
			}
			return phase2Move;
		}
	}

	public void Opening(GiantHandler _handler) {
		handler = _handler;
	}

	/// <summary>
	/// Both Movements are bound to this object with locked direction, so facing changes only
	/// through Flip in EndJump.
	/// </summary>
	public void Awake() {
		phase1Move.Init(this.gameObject);
		phase1Move.lockDirection = true;
		phase2Move.Init(this.gameObject);
		phase2Move.lockDirection = true;
		percept.Init(this.transform);
	}

	public void EndOpeninging() {
		state = GiantBoss.State.Walk;
		handler.EndOpening();
	}

	public void Go() {
		anim.Play("Intro");
	}

	protected override void Die () {
		state = GiantBoss.State.Die;
		anim.Play ("Death");
		SoundManager.PlaySound(deathSound);
	}

	public void EndDeath() {
		Destroy (this.gameObject);
		handler.Release();
	}
	
	#region Update

	public void Update () {
		// The timer runs down every frame in every state and may go negative. Phase3 uses how far
		// below zero it is.
		attackTimer -= Time.deltaTime;
		if (phase == Phase.Phase1) {
			switch (state) {
			case State.Wait:
				break;
			case State.Walk:
				currentMove.Move(direction);
				// An edge is crossed when it is past xMin moving left or past xMax moving right.
				// The boss then jumps, and EndJump turns it around.
				if ((direction < 0f && this.transform.position.x < xMin) 
				    || (direction > 0f && this.transform.position.x > xMax && state != State.Die)) {
					Play ("Launch");
					state = State.Jump;
				} else if (percept.InAttackRange() && attackTimer < 0f && state != State.Die) {
					Play ("Club");
					state = State.Club;
					// Each club blocks the next club for 3.5 seconds.
					attackTimer = 3.5f;
				}
				break;
			case State.Launch:
				currentMove.Move(0f);
				break;
			case State.Jump:
				// A jump moves 2.5 times faster than walking, in the current direction.
				currentMove.Move(direction * 2.5f);
				break;
			case State.Club:
				currentMove.Move(0f);
				break;
			case State.Die:
				currentMove.Move(0f);
				break;
			default:
				Debug.LogError (state.ToString() + " is not valid in " + phase.ToString());
				break;
			}
		}
		else if (phase == Phase.Phase3) {
			switch (state) {
			case State.Wait:
				break;
			case State.Walk:
				currentMove.Move(direction);
				if ((direction < 0f && this.transform.position.x < xMin && state != State.Die) 
				    || (direction > 0f && this.transform.position.x > xMax && state != State.Die)) {
					Play ("Launch");
					state = State.Jump;
				} else if (percept.InAttackRange() && attackTimer < 0f && state != State.Die) {
					Play ("Club");
					state = State.Club;
					attackTimer = 3.5f;
				} else if (attackTimer < -2f && state != State.Die) {
					Play ("Throw");
					state = State.Club;
					attackTimer = 3.5f;
				}
				break;
			case State.Launch:
				currentMove.Move(0f);
				break;
			case State.Jump:
				currentMove.Move(direction * 2.5f);
				break;
			case State.Club:
				currentMove.Move(0f);
				break;
			case State.Die:
				currentMove.Move(0f);
				break;
			default:
				Debug.LogError (state.ToString() + " is not valid in " + phase.ToString());
				break;
			}
		}
	}

	#endregion

	#region Animator Events

	public void Play (string animName) {
		// The phase name is appended, so Play("Launch") plays LaunchPhase1 or LaunchPhase3.
		anim.Play (animName + phase.ToString());
	}

	public void Jump () {
		currentMove.StartJump();
		state = State.Jump;
		SoundManager.PlaySound(jumpSound);
	}
	public void EndJump () {
		if (state != State.Die) {
			currentMove.Flip();
			// Turning happens only on landing, and only if not dying. The same landing runs the
			// phase check.
			direction = -direction;
			state = State.Walk;
			CheckTransition();
		}
	}

	public void CheckTransition () {
		// For example, with maxHealth 1000, a boss at 499 health switches phase on its next
		// landing. The boss waits until EndTransition sets Walk.
		if (phase == Phase.Phase1 && health < maxHealth / 2 && state != State.Die) {
			Play ("Transition");
			phase = Phase.Phase3;
			state = State.Wait;
		}
	}

	public void EndTransition() {
		if (state != State.Die) {
			state = State.Walk;
		}
	}

	public void Launch () {
		if (state != State.Die) {
			state = State.Launch;
		}
	}

	public void EndClub () {
		if (state != State.Die) {
			state = State.Walk;
		}
	}

	#endregion

	#region Attack

	public virtual void OnTriggerStay2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if (player) {
			player.Damage(this);
		}
	}

	public virtual int DamagePlayer (CharacterClass player) {
		// Damage is attack minus the player's reduction, clamped at zero: 30 attack against 12 DR
		// gives 18, and against 40 DR gives 0, which skips the knockback.
		int damage = Mathf.Clamp (GetAttack() - player.DamageReduction(), 0, GetAttack());
		if (damage > 0 && player.Hit()) {
			// Knockback direction follows the sign of the boss's localScale.x, not the player's
			// position.
			float dir = (transform.localScale.x < 0) ? 1f : -1f;
			player.KnockBack(dir, 1f);
			return damage;
		}
		return 0;
	}
	public float DamageDirection (CharacterClass player) {
		Vector3 playerPos = player.transform.position;
		return (playerPos.x > this.transform.position.x) ? 1 : -1;
	}

	#endregion

	#region Damage

	public override float Damage (float damage, DamageType damType, float sourceX) {
		float return_value = base.Damage (damage, damType, sourceX);
		if (return_value > 0) {
			SoundManager.PlaySound(hitSound);
		}
		return return_value;
	}

	#endregion

	#region DamageSource

	public bool Blockable {
		get {
			return false;
		}
	}
	public GameObject gameObj {
		get {
			return this.gameObject;
		}
	}

	#endregion

	#region Sounds

	public AudioClip jumpSound;
	public AudioClip landJumpSound;
	public AudioClip slamSound;
	public AudioClip openingSound;
	public AudioClip deathSound;
	public AudioClip hitSound;
	public AudioClip throwClubSound;
	public AudioClip throwIceSound;
	public AudioClip stepSound;

	public void OpeningSFX() {
		SoundManager.PlaySound(openingSound);
	}
	public void GroundedSFX() {
		SoundManager.PlaySound(landJumpSound);
	}
	public void SlamSFX() {
		SoundManager.PlaySound(slamSound);
	}
	public void FootstepSFX() {
		SoundManager.PlaySound(stepSound);
	}

	#endregion

	#region Projectiles

	public void Fire() {
		// The target is 50 units above the player, measured from the spawn point. The offset is
		// multiplied by localScale, so it mirrors with the boss's facing.
		Vector2 dir = (Vector2)PartyManager.GetCurrentChar().transform.position + new Vector2 (0, 50) 
			- (Vector2)(this.transform.position + Vector3.Scale(this.transform.localScale, offset));
		BossProjectile proj = Instantiate(projectile, this.transform.position + Vector3.Scale(this.transform.localScale, offset), new Quaternion()) as BossProjectile;
		proj.Fire (dir.normalized, 15, GetAttack(), 1200);
		SoundManager.PlaySound(throwIceSound);
	}

	public void FireClub() {
		Vector2 dir = (Vector2)PartyManager.GetCurrentChar().transform.position + new Vector2 (0, 50) 
			- (Vector2)(this.transform.position + Vector3.Scale(this.transform.localScale, offset));
		BossProjectile proj = Instantiate(clubProj, this.transform.position + Vector3.Scale(this.transform.localScale, offset), new Quaternion()) as BossProjectile;
		proj.Fire (dir.normalized, 15, GetAttack(), 1200);
		SoundManager.PlaySound(throwClubSound);
	}

	#endregion

	#region Debug

	/// <summary>
	/// This draws offset without the localScale factor that Fire and FireClub apply.
	/// </summary>
	public void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawCube(transform.position + offset, new Vector3(20, 20, 5));
	}

	#endregion
}
