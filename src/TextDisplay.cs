/*
 * Shows floating text that rises speed units per second while fading out over duration seconds,
 * then destroys itself. With the defaults, that is one second and 75 units.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDisplay : MonoBehaviour {

	protected Text text;
	public float duration = 1;
	public float speed = 75;
	protected float time;
	
	void Awake(){
		time = 0;
		text = GetComponent<Text>();
		text.CrossFadeAlpha(0, duration, false);
	}
	
	void Update () {
		time = (time + Time.deltaTime);
		transform.position = transform.position + new Vector3(0, speed * Time.deltaTime, 0);
		
		if(time > duration){
			Destroy(gameObject);
		}
	}
	
	public void SetMessage(string message){
		text.text = message;
	}
	
	public void SetFontSize(int size){
		text.fontSize = size;
	}
}
