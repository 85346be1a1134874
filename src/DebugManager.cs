using UnityEngine;

/// <summary>
/// Cheat keys for debug builds, acting on the current party member, the party, every Damageable, or
/// gold. It is also a damage source for the self-destruct key.
/// </summary>
public class DebugManager : MonoBehaviour, DamageSource {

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

	public float DamageDirection (CharacterClass player) {
		return 0f;
	}

	public int DamagePlayer (CharacterClass player) {
		// A fixed 10000 damage, used by key 3 through CharacterClass.Damage(this).
		return 10000;
	}

	#endregion

	void Update () {
		bool debuild = false;
		// debuild is a local false, so the keys work only when Debug.isDebugBuild is true.
		if (debuild || Debug.isDebugBuild) {
			// Keys that touch the party or camera first require both PartyManager.current and
			// CameraControl.current to be set.
			if (Input.GetKeyDown("1") && PartyManager.current != null && CameraControl.current != null) {
				BoxCollider2D box = PartyManager.GetCurrentChar().GetComponent<BoxCollider2D>();
				box.enabled = !box.enabled;
				Debug.Log("Cheat: Collider toggled.");
			}
			if (Input.GetKeyDown("2") && PartyManager.current != null && CameraControl.current != null) {
				PartyManager.HealAll();
				Debug.Log("Cheat: Heroes healed.");
			}
			if (Input.GetKeyDown("3") && PartyManager.current != null && CameraControl.current != null) {
				PartyManager.GetCurrentChar().Damage (this);
				Debug.Log("Cheat: Self destruct.");
			}
			if (Input.GetKeyDown("4") && PartyManager.current != null && CameraControl.current != null) {
				// This keeps the character's z, puts it at the camera's MaxX and y 452, and moves
				// the camera onto it.
				PartyManager.GetCurrentChar().transform.position 
					= new Vector3(CameraControl.current.MaxX, 452f, PartyManager.GetCurrentChar().transform.position.z);
				CameraControl.current.transform.position = PartyManager.GetCurrentChar().transform.position;
				Debug.Log ("Cheat: Skipped to the end of the level.");
			}
			if (Input.GetKeyDown("5")) {
				// Key 5 has no party check. It deals 500 Neutral damage to every Damageable found
				// in the scene.
				Damageable[] aoe = FindObjectsOfType<Damageable>();
				foreach (Damageable e in aoe) {
					e.Damage(500, DamageType.Neutral, 0f);
				}
				Debug.Log ("Cheat: For the glory of Odin! Foes smote.");
			}
			if (Input.GetKeyDown("6")) {
				GameStatsManager.addGold(10000);
				Debug.Log ("Cheat: +10,000 gold.");
			}
			if (Input.GetKeyDown("7") && PartyManager.current != null && CameraControl.current != null) {
				PartyManager.AddFood();
				PartyManager.AddFood();
				PartyManager.AddFood();
				PartyManager.AddFood();
				PartyManager.AddFood();
				Debug.Log ("Cheat: +5 food.");
			}
		}
	}
}
