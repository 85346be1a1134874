/*
 * A single popup shown from Awake. After 2 s it slides right at 100 units per second, and after
 * 4.5 s it destroys its canvas components, the canvas and its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockPanel : MonoBehaviour {

	public static UnlockPanel current;
	public GameObject panel;
	public Text messageBox;		// Textbox showing what you unlocked
	public Canvas holder;
	private float timer;

	void Awake(){
		// Only the first instance registers and plays. Later ones only log a warning, though their
		// own Update still runs.
		if (current == null) {
			current = this;
			Play("Character Unlocked");
		} else {
			Debug.LogWarning("Attempted to instantiate a second UnlockPanel");
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (timer > 2 && panel.activeInHierarchy) {
			Vector3 pos = current.panel.transform.position;
			pos[0]+= (100 * Time.deltaTime);
			current.panel.transform.position = pos;
		}
		// The timer is checked before it is advanced, so each threshold takes effect one frame
		// after it is crossed.
		if (timer > 4.5) {
			Destroy (holder.GetComponent<GraphicRaycaster> ());
			Destroy (holder.GetComponent<CanvasScaler> ());
			Destroy (holder.GetComponent<CanvasRenderer> ());
			Destroy (holder);
			Destroy (this.gameObject);
		}
		timer += Time.deltaTime;
	}
	//Show the panel with the given message
	public static void Play( string message = "Character Unlocked"){
		current.messageBox.text = message;
		current.panel.SetActive (true);
	}
}
