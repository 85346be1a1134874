/*
 * Slides a panel into view while the current party character is horizontally within distanceAway
 * of it, and back out otherwise. Start takes the panel's placed height as minHeight, sets
 * maxHeight 500 units above it and moves the panel up there. Update picks goDown or goUp each
 * frame.
 */
using UnityEngine;

public class TutorialLevelPanels : MonoBehaviour {
	public GameObject thisPanel;
	public float distanceAway;
	private float maxHeight;
	private float minHeight;
	private float movementAmount = 500;
	// Use this for initialization
	void Start () {
		maxHeight = thisPanel.transform.position [1] + movementAmount;
		minHeight = thisPanel.transform.position [1];
		thisPanel.transform.position = new Vector3 (thisPanel.transform.position [0], maxHeight, thisPanel.transform.position [2]);
	}
	
	// Update is called once per frame
	void Update () {
		// The window is the open interval from the panel's x minus distanceAway to its x plus
		// distanceAway.
		if (PartyManager.GetCurrentChar ().transform.position.x > thisPanel.transform.position.x - distanceAway && PartyManager.GetCurrentChar ().transform.position.x < thisPanel.transform.position.x + distanceAway) {
			goDown ();	
		} else {
			goUp ();
		}
	}

	private void goDown(){
		if ( thisPanel.transform.position [1] > minHeight) {
			// Each frame covers 5% of the remaining gap, so motion slows as it nears the target,
			// e.g. 25 units on the first step down from 500 above.
			thisPanel.transform.position = new Vector3 (thisPanel.transform.position [0], Mathf.Lerp( thisPanel.transform.position [1], minHeight, 0.05f), thisPanel.transform.position [2]);
		}
	}

	private void goUp(){
		if (thisPanel.transform.position [1] < maxHeight) {
			thisPanel.transform.position = new Vector3 (thisPanel.transform.position [0], Mathf.Lerp( thisPanel.transform.position [1], maxHeight, 0.05f), thisPanel.transform.position [2]);
		}
	}

}
