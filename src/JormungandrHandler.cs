/*
 * Arena trigger for the Jormungandr fight. The first character to enter locks input and the
 * camera, which pans from the player to the boss over one second while the player walks to
 * startPos, and then the boss opening starts. EndOpening switches the music, unlocks input, turns
 * this object into terrain and shows the health bar. Release drops loot and pans back to the
 * player over one second before restoring control and the calm music.
 */
using UnityEngine;

public class JormungandrHandler : MonoBehaviour {

	public Jormungandr jormungandr;
	public AudioClip calmBGM;
	public AudioClip fightBGM;
	private bool started;
	private bool opening;
	private bool ending;
	public float startPos;
	private Vector3 cameraPos;
	private Vector3 startCam;
	private float time;

	public GameObject end;
	public BossBar bar;
	public DropItem loot;

	void OnTriggerEnter2D (Collider2D coll) {
		if(!started && coll.gameObject.GetComponent<CharacterClass>()) {
			Enter();
		}
	}

	public void Enter() {
		started = true;

		// Set Transform Position
		transform.position = PartyManager.GetCurrentChar().transform.position;

		// Set Camera to track this
		CameraControl.SetTarget(transform);

		// Save Start Camera Pos
		startCam = transform.position;
		cameraPos = jormungandr.transform.position;

		opening = true;
		InputManager.blocked = true;
		CameraControl.blocked = true;
	}

	public void EndOpening() {
		SoundManager.EndBGM();
		SoundManager.PlayBGM(fightBGM);
		InputManager.blocked = false;
		gameObject.layer = LayerMask.NameToLayer("Terrain");
		bar.gameObject.SetActive(true);
		bar.Setup(jormungandr);
	}

	public void Start() {
		SoundManager.PlayBGM(calmBGM);
	}
	 
	public void Update() {
		if(opening) {
			time += Time.deltaTime;
			// time counts seconds since the pan began and is used directly as the Lerp fraction,
			// so each pan lasts one second.
			transform.position = Vector3.Lerp(startCam, cameraPos, time);
			if(PartyManager.GetCurrentChar().transform.position.x < startPos) {
				// Move(1) walks the player right until it reaches startPos, then Move(0) stops it.
				PartyManager.GetCurrentChar().Move(1);
			}
			else {
				PartyManager.GetCurrentChar().Move(0);
			}

			if(time >= 1.0f) {
				opening = false;
				jormungandr.Opening(this);
			}
		}
		else if(ending) {
			PartyManager.GetCurrentChar().Move(0);
			time += Time.deltaTime;
			transform.position = Vector3.Lerp(cameraPos, PartyManager.GetCurrentChar().transform.position, time);
			if(time >= 1.0f) {
				ending = false;
				CameraControl.blocked = false;
				Destroy(end);
				CameraControl.SetTarget(PartyManager.GetCurrentChar().transform);
				InputManager.blocked = false;
				SoundManager.EndBGM();
				SoundManager.PlayBGM(calmBGM);
			}
		}
	}

	public void Release() {
		time = 0.0f;
		ending = true;
		InputManager.blocked = true;
		// The camera is unblocked before the return pan so that the SetTarget call at its end is
		// accepted.
		CameraControl.blocked = false;
		loot.Drop(new Vector3(transform.position.x, transform.position.y + 32.0f));
	}
}
