/*
 * Boss fight run as a PlayState machine that EndAnimation steps. Each call plays the next clip and
 * its sound, moving through idles, spit volleys, multi-step burrows, rushes and lunges. SetBurrow,
 * SetLung, SetRush and SetIdle separately swap which child pose object is active. Phases are
 * visited in array order, each setting animation speed, tint, attack, repeat counts and which
 * attacks may be rolled. JormungandrHandler starts the fight through Opening and is told when the
 * opening and the death sequence end. Sound pitch rises with the phase index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Jormungandr : Boss {
	private const float PITCH_SCALE = 0.25f;
	private const float JORMUNGANDR_Z = 0.5f;

	public enum AnimState {
		Lunge,
		Burrow,
		Rush,
		Idle
	}

	public enum PlayState {
		Lunge,
		Burrow1,
		Burrow2,
		Burrow3,
		Spit,
		Rush1,
		Rush2,
		Rush3,
		Idle,
		Dieing,
	}

	/// <summary>
	/// animState picks the burrow, lunge or rush array (or the single idle object), and index picks
	/// the element within that array.
	/// </summary>
	private int index;
	private AnimState animState = AnimState.Burrow;
	public PlayState playState = PlayState.Idle;

	private Vector3 startPos;

	public JormungandrPhase[] phases;
	private int phaseIndex;
	/// <summary>
	/// idles counts Idle completions left before an attack is rolled. burrows and spits count the
	/// repeats left in the current attack.
	/// </summary>
	private int idles = 2;
	private int burrows = 2;
	private int spits = 1;
	private PlayState prev = PlayState.Idle;

	public AudioClip openingRoar;
	public AudioClip curlyLungePt1;
	public AudioClip curlyLungePt2;
	public AudioClip rumble;
	public AudioClip growl;
	public AudioClip hurt;
	public AudioClip spit;
	public AudioClip snap;
	private bool dieing;

	private JormungandrHandler jHandler;
	private SpriteRenderer sRenderer;

	public BossProjectile projectile;

	public Vector3 offset;

	public GameObject[] burrow;
	public GameObject[] lunge;
	public GameObject[] rush;
	public GameObject idle;

	public GameObject GetActive() {
		switch(animState) {
		case AnimState.Burrow:
			return burrow[index];
		case AnimState.Lunge:
			return lunge[index];
		case AnimState.Rush:
			return rush[index];
		case AnimState.Idle:
			return idle;
		default:
			return burrow[index];
		}
	}

	public void Update() {
	}
		
	public void EndAnimation() {
		
		// Death waits for the next EndAnimation. It returns the boss to startPos and hides every
		// pose object, since SetIdle shows idle and the next line hides it. It then sets Dieing,
		// which the switch ignores, so later calls change nothing.
		if(dieing) {
			// Reset position
			transform.position = startPos;

			playState = PlayState.Dieing;
			SetIdle();
			idle.SetActive(false);
			anim.Play("Death");
		}


		switch(playState) {
		case PlayState.Idle:
			// Check transition
			if(Transition()) {
				// Phase changes are only checked here during Idle, so a new phase takes effect at
				// the next idle completion.
				anim.speed = CurrentPhase().speed;
				sRenderer.color = CurrentPhase().color;
			}

			// With idles at 2, two idle completions pass before an attack is chosen.
			idles--;
			if(idles <= 0) {
				// Re-rolls until it differs from the last attack, unless the phase has only one.
				do {
					// Re-rolling against prev stops the same attack from repeating when the phase
					// allows more than one. With PITCH_SCALE 0.25, phase 2 passes 0.5 as both
					// pitch values.
					playState = CurrentPhase().GetRandom();
				} while(playState == prev && CurrentPhase().Attacks > 1);
				prev = playState;

				switch(playState) {
				case PlayState.Spit:
					anim.Play("Spit");

					SoundManager.PitchShiftSound(spit, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);

					spits = CurrentPhase().shots;
					break;
				case PlayState.Rush1:
					anim.Play("Rush1");
					SoundManager.PitchShiftSound(snap, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);
					break;
				case PlayState.Burrow1:
					anim.Play("Burrow1");
					SoundManager.PlaySound(rumble);
					break;
				case PlayState.Lunge:
					anim.Play("Lunge");
					SoundManager.PitchShiftSound(curlyLungePt2, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);
					break;
				}
			}
			break;
		case PlayState.Burrow1:
			Vector3 pos1 = transform.position;
			// When Burrow1 ends, the boss jumps to the player's x, starts Burrow2 and loads the
			// phase's burrow count.
			pos1.x = PartyManager.GetCurrentChar().transform.position.x;
			transform.position = pos1;
			anim.Play("Burrow2");
			SoundManager.PlaySound(rumble);
			playState = PlayState.Burrow2;
			burrows = CurrentPhase().burrows;
			break;
		case PlayState.Burrow2:
			// With burrows at 3, Burrow2 plays three times in all, each time re-aiming at the
			// player's x, before Burrow3 plays back at startPos.
			burrows--;
			if(burrows <= 0) {
				transform.position = startPos;
				anim.Play("Burrow3");
				SoundManager.PlaySound(rumble);
				playState = PlayState.Burrow3;
			}
			else {
				Vector3 pos2 = transform.position;
				pos2.x = PartyManager.GetCurrentChar().transform.position.x;
				transform.position = pos2;
				anim.Play("Burrow2");
				SoundManager.PlaySound(rumble);
			}
			break;
		case PlayState.Rush1:
			anim.Play("Rush2");
			SoundManager.PitchShiftSound(snap, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);
			playState = PlayState.Rush2;
			Vector3 scale = transform.localScale;
			// Flipping the x scale turns the boss to face the other way for the second rush. This
			// also mirrors the Fire muzzle and changes HitPlayer's knockback direction.
			scale.x *= -1;
			transform.localScale = scale;
			break;
		case PlayState.Rush2:
			anim.Play("Rush3");
			SoundManager.PitchShiftSound(snap, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);
			playState = PlayState.Rush3;
			break;
		case PlayState.Spit:
			// spits was set to the phase's shots when Spit was rolled, so shots of 2 plays Spit
			// twice.
			spits--;
			if(spits > 0) {
				anim.Play("Spit");
				SoundManager.PitchShiftSound(spit, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);
				playState = PlayState.Spit;
			}
			else {
				anim.Play("Idle");
				playState = PlayState.Idle;
			}
			break;
		case PlayState.Dieing:
			// Do nothing
			break;
		// Lunge, Burrow3 and Rush3 fall through to here, which reloads the idle count and returns
		// to Idle.
		default:
			idles = CurrentPhase().idles;
			playState = PlayState.Idle;
			break;
		}

	}

	public override void Start() {
		base.Start();
		// Push in z position
		transform.position = new Vector3(transform.position.x, transform.position.y, JORMUNGANDR_Z);

		sRenderer = GetComponent<SpriteRenderer>();
		// startPos is taken after the z push. The boss returns to it after burrowing and on death.
		startPos = transform.position;

		foreach(JormungandrPhase phase in phases) {
			phase.Init(this);
		}
	}

	/// <summary>
	/// Each Set* method hides the current pose object before switching, so only one pose object is
	/// active at a time.
	/// </summary>
	public void SetBurrow(int i) {
		GetActive().SetActive(false);
		index = i;
		animState = AnimState.Burrow;
		GetActive().SetActive(true);
	}

	public void PlaySnapSound() {
		SoundManager.PitchShiftSound(snap, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);
	}

	public void SetLung(int i) {
		GetActive().SetActive(false);
		index = i;
		animState = AnimState.Lunge;
		GetActive().SetActive(true);
	}

	public void PlayLungeSound() {
		SoundManager.PitchShiftSound(curlyLungePt1, phaseIndex * PITCH_SCALE, phaseIndex * PITCH_SCALE);
	}

	public void SetRush(int i) {
		GetActive().SetActive(false);
		index = i;
		animState = AnimState.Rush;
		GetActive().SetActive(true);
	}

	public void SetIdle() {
		GetActive().SetActive(false);
		animState = AnimState.Idle;
		GetActive().SetActive(true);
	}

	public void Fire() {
		// The aim runs from the muzzle to the player. The muzzle is offset multiplied by
		// localScale, so a flipped boss mirrors it. The shot moves 15 units per frame with a range
		// of 1200 tiles and passes through both terrain and the player.
		Vector2 dir = (Vector2)PartyManager.GetCurrentChar().transform.position - (Vector2)(transform.position + Vector3.Scale(transform.localScale, offset));

		var projObj = Instantiate(projectile, transform.position + Vector3.Scale(transform.localScale, offset), new Quaternion()) as BossProjectile;
		projObj.Fire(dir.normalized, 15.0f, GetAttack(), 1200.0f, false, false);
	}

	public void Opening(JormungandrHandler _JHandler) {
		jHandler = _JHandler;
		anim.Play("Opening");
		SoundManager.PlaySound(openingRoar);
	}

	public void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawCube(transform.position + offset, new Vector3(20, 20, 5));
	}

	public void EndOpening() {
		jHandler.EndOpening();
		anim.speed = CurrentPhase().speed;
	}

	/// <summary>
	/// Die only sets a flag, and the death sequence begins at the next EndAnimation. The object is
	/// not destroyed here.
	/// </summary>
	protected override void Die() {
		dieing = true;

	}

	public void EndDeath() {
		jHandler.Release();
	}

	private JormungandrPhase CurrentPhase() {
		return phases[phaseIndex];
	}

	/// <summary>
	/// Only the next phase is tested, so each call advances at most one phase.
	/// </summary>
	private bool Transition() {
		if(phaseIndex + 1 < phases.Length && phases[phaseIndex+1].Transition()) {
			phaseIndex++;
			return true;
		}
		return false;
	}

	public override int GetAttack() {
		return CurrentPhase().attack;
	}

	public override void HitPlayer(CharacterClass player) {
		// During Burrow2 the player is pushed away from the boss's position. Otherwise the push
		// direction comes from the boss's facing.
		if(playState == PlayState.Burrow2) {
			Vector3 playerPos = player.transform.position;
			float dir = playerPos.x > transform.position.x ? 1.0f : -1.0f;
			player.KnockBack(dir, 1.0f);
		}
		else {
			float dir = transform.localScale.x < 0 ? 1.0f : -1.0f;
			player.KnockBack(dir, 1.0f);
		}
	}

	public override float Damage(float damage, DamageType damType, float sourceX) {
		float dam = base.Damage(damage, damType, sourceX);
		// The hurt sound plays only when the hit got past the invulnerability window.
		if(dam > 0)
			SoundManager.PlaySound(hurt);
		return dam;
	}
}

/// <summary>
/// Settings for one fight phase. Init must run before Transition, Attacks or GetRandom, and
/// Jormungandr.Start handles that.
/// </summary>
[System.Serializable]
public class JormungandrPhase {
	public float healthPercent = 100.0f;
	public Color color = Color.white;
	public float speed = 1.0f;
	public int attack = 10;
	public int idles = 2;
	public int shots = 2;
	public int burrows = 2;

	public bool spit;
	public bool lunge;
	public bool rush;
	public bool burrow;
	private Jormungandr jormungandr;
	private Jormungandr.PlayState[] states;

	public void Init(Jormungandr _jormungandr) {
		jormungandr = _jormungandr;
		List<Jormungandr.PlayState> temp = new List<Jormungandr.PlayState>();
		// The rollable attacks are kept in the order burrow, spit, lunge, rush, and each one's
		// first PlayState is stored.
		if(burrow) {
			temp.Add(Jormungandr.PlayState.Burrow1);
		}
		if(spit) {
			temp.Add(Jormungandr.PlayState.Spit);
		}
		if(lunge) {
			temp.Add(Jormungandr.PlayState.Lunge);
		}
		if(rush) {
			temp.Add(Jormungandr.PlayState.Rush1);
		}
		states = temp.ToArray();
	}

	public bool Transition() {
		// A healthPercent of 50 triggers once health drops below half of maxHealth.
		if(jormungandr.health / jormungandr.maxHealth < healthPercent / 100.0f) {
			return true;
		}
		return false;
	}

	public int Attacks {
		get { return states.Length; }
	}

	public Jormungandr.PlayState GetRandom() {
		// The integer Random.Range excludes its upper bound, so each enabled attack is equally
		// likely.
		return states[Random.Range(0, states.Length)];
	}
}
