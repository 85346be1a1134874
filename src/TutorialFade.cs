using UnityEngine;

/// <summary>
/// Hides its own GameObject after about 2 seconds; the timer is never reset.
/// </summary>
public class TutorialFade : MonoBehaviour {
	public GameObject panel;
	private float timer;
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > 2){
			gameObject.SetActive(false);
		}
	}
}
