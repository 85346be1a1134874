/*
 * Unlocks character unlockIndex and destroys itself once the current party character's x passes
 * distanceAway left of thisCharacter. Until then it plays idleAnimation when it has more than one
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockUIScript : MonoBehaviour {

	public int unlockIndex;
	public GameObject thisCharacter;
	public Image thisImage;
	public float distanceAway;
	public Sprite[] idleAnimation;
	private float counter;
	private int index;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (PartyManager.GetCurrentChar ().transform.position.x > thisCharacter.transform.position.x - distanceAway) {
			GameStatsManager.SetCharacterState( unlockIndex, true );
			Destroy (this.gameObject);
		}

		if (idleAnimation.Length > 1) {
			counter += Time.deltaTime * 6;
			// counter grows by 6 per second and is rounded before wrapping, e.g. 7.6 rounds to 8,
			// and 8 % 4 gives sprite 0.
			index = (int)(Mathf.Round (counter) % idleAnimation.Length);
			thisImage.sprite = idleAnimation [index];
		}
	}
}
