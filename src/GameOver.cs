using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {

	// Use this for initialization
	void Start () {
		inGameHud.fadeOutOff ();
	}
	
	// Update is called once per frame
	void Update () {
		// Submit drops the party and returns to town.
		if(Input.GetButtonDown("Submit")){
			PartyManager.Destroy();
			Application.LoadLevel ("Town");
		}
	}
}
