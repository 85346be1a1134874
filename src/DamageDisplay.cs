/*
 * Floating damage number. Init places it in front, colours the text by the damage multiplier,
 * picks a splat sprite by multiplier band and an icon by damage type, and starts fading every
 * child graphic. Update moves it up one unit each frame and destroys it once fadeTime has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageDisplay : MonoBehaviour {
	public float fadeTime = 1.0f;
	private float spawnTime;
	public Color weakColour = Color.gray;
	public Color normColour = Color.yellow;
	public Color strongColour = Color.red;
	public Image splatComponent;
	public Image iconComponent;
	public Text textComponent;
	public Sprite weakSplat;
	public Sprite normSplat;
	public Sprite strongSplat;
	private Sprite drawSplat;
	public Sprite slashIcon;
	public Sprite pierceIcon;
	public Sprite crushIcon;
	private Sprite drawIcon;

	public void Init(float damage, float multiplier, DamageType damType) {
		// Set Position behind canvas
		transform.position = new Vector3(transform.position.x, transform.position.y, -6);

		// Move up 
		transform.Translate(Vector3.up * 96);
		// Set Text & Colour
		if(multiplier < 1.0f)
			textComponent.color = Color.Lerp(weakColour, normColour, (multiplier - 0.5f) / (1.0f - 0.5f));
		else
			textComponent.color = Color.Lerp(normColour, strongColour, (multiplier - 1.0f));
		textComponent.text = damage.ToString("F0");

		// Set Splat Image
		if(multiplier < 0.75f)
			drawSplat = weakSplat;
		else if(multiplier < 1.25f)
			drawSplat = normSplat;
		else {
			drawSplat = strongSplat;
			transform.localScale = new Vector3(1, 1, 1);
			transform.Translate(Vector3.up * 32);
		}

		// Set Icon Image
		switch(damType) {
		case DamageType.Slash:
			drawIcon = slashIcon;
			break;
		case DamageType.Pierce:
			drawIcon = pierceIcon;
			break;
		case DamageType.Crush:
			drawIcon = crushIcon;
			break;
		}

		splatComponent.sprite = drawSplat;
		iconComponent.sprite = drawIcon;

		Color endColour = new Color(1, 1, 1, 0);
		foreach(Graphic graph in GetComponentsInChildren<Graphic>()) {
			graph.CrossFadeColor(endColour, fadeTime, true, true);
		}

		spawnTime = Time.time;

		// When no icon was chosen, the Image component is removed, so no icon is drawn.
		if(!drawIcon) {
			Destroy(iconComponent);
		}
	}

	void Update() {
		transform.Translate(Vector3.up);

		if(Time.time >= spawnTime + fadeTime) {
			Destroy(gameObject);
		}
	}
}
