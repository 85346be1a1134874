/*
 * Flies a projectile up off screen, waits half a second, then drops it from above the player's
 * current x position until it falls below the camera. Contact with a character deals damage and
 * destroys it, and so does touching terrain.
 */
using UnityEngine;

public class IceMimicProjectile : MonoBehaviour, DamageSource {
	private const float MULT = 100f;
	private const float WAIT = 0.5f;
	private const float PADDING = 10f;
	private enum State {
		Up,
		Wait,
		Down,
		Done,
	}
	
	private State state;
	public float speed = 5f;
	private float time;
	[HideInInspector] public int damage;
	
	void Update() {
		// The timer counts down in every state but is only read in Wait, so it must be reset when
		// entering Wait.
		time -= Time.deltaTime;
		switch (state) {
		case State.Up:
			transform.Translate(0f, speed * MULT * Time.deltaTime, 0f);
			if (transform.position.y > (CameraControl.Top + PADDING)) {
				state = State.Wait;
				time = WAIT;
			}
			break;
		case State.Wait:
			if (time < 0) {
				// Flipping the y scale makes the sprite face downward for the fall.
				transform.position = new Vector3(PartyManager.GetPlayerPosition().x, CameraControl.Top + 50f, transform.position.z);
				state = State.Down;
				var sc = transform.localScale;
				sc.y = sc.y * -1f;
				transform.localScale = sc;
				time = WAIT;
			}
			break;
		case State.Down:
			transform.Translate(0f, -speed * MULT * Time.deltaTime, 0f);
			if (transform.position.y < (CameraControl.Bottom - PADDING)) {
				Destroy(gameObject);
			}
			break;
		}
	}
	
	void OnTriggerStay2D(Collider2D other) {
		CharacterClass character = other.GetComponent<CharacterClass> ();
		if (character) { 
			character.Damage (this);
			Destroy(gameObject);
		} 
    
		if (other.gameObject.layer == LayerMask.NameToLayer ("Terrain")) {
			Destroy(gameObject);
		}
	}
	
	virtual public int DamagePlayer(CharacterClass player) {
		// With damage 10 and a reduction of 3 this gives 7. A reduction of 15 gives 0, so there is
		// no hit or knockback.
		int damage = Mathf.Clamp(this.damage - player.DamageReduction(), 0, this.damage);
		if (damage > 0 && player.Hit(null)) {
			player.KnockBack(DamageDirection(player), 0.5f);
			return damage;
		}
		return 0;
	}
	
	public float DamageDirection(CharacterClass player) {
		Vector3 playerPos = player.transform.position;
		// When the x positions are equal, knockback goes to -1 (left).
		return playerPos.x > transform.position.x ? 1 : -1;
	}

	#region DamageSource implementation
	public bool Blockable { get { return true; } }
	public GameObject gameObj { get { return gameObject; } }
	#endregion
}
