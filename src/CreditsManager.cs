/*
 * Credits screen: it scrolls the credits text up until it reaches a set height, then fades a
 * goodbye text in and back out, then loads Title. The Start button skips to Title at any point.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsManager : MonoBehaviour {

	public Text cred;
	public Text goodbye;
	public int scrollSpeed = 4;
	private bool scrolling = true;
	private bool fadeIn = true;
	public float fadeSpeed = 0.1f;

	private Color goodbyeColor;

	// Use this for initialization
	void Start () {
		goodbyeColor = goodbye.canvasRenderer.GetColor();
		// The alpha starts at zero so the goodbye text stays hidden while the credits scroll.
		goodbyeColor.a = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// The colour is pushed every frame, so each alpha change made below appears on the next
		// frame.
		goodbye.canvasRenderer.SetColor(goodbyeColor);
		if (scrolling) {
			cred.rectTransform.localPosition += new Vector3(0, scrollSpeed);
			// Scrolling stops once the text's local y reaches 420, and the fade phases begin.
			if (cred.rectTransform.localPosition.y >= 420) {
				scrolling = false;
			}
		} else if (fadeIn){
			goodbyeColor.a += fadeSpeed;
			if (goodbyeColor.a >= 1) {
				fadeIn = false;
			}
		} else {
			goodbyeColor.a -= fadeSpeed;
			if (goodbyeColor.a <= 0) {
				Application.LoadLevel("Title");
			}
		}
		if (Input.GetButtonDown("Start")) {
			Application.LoadLevel("Title");
		}
	}
}
