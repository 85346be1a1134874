/*
 * Slows a character standing in the drift and wears the drift down only while that character
 * moves, stepping through its sprites and destroying it when its life runs out. The slow grows
 * with wear from zero up to one half, and is removed on exit or collapse.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnowDrift : Scenery
{

	private float lifeRemaining;
	private float speedScaleDown;
	protected SpriteRenderer sRenderer;
	private CharacterClass player;

	public AudioClip crunchSound;
	public AudioClip collapseSound;

	public Sprite[] sprites;

	public float totalLifespan = 2.0f;

	// Use this for initialization
	void Awake ()
	{
		sRenderer = (SpriteRenderer)GetComponent (typeof(SpriteRenderer));

		transform.position = new Vector3 (transform.position.x, transform.position.y, -3.0f);
	}
	void Start ()
	{
		lifeRemaining = totalLifespan;
	}

	// Update is called once per frame
	void Update ()
	{

	}

	private float percentageLife = 1.0f;

	void OnTriggerEnter2D (Collider2D other)
	{
		SoundManager.PlaySound (crunchSound);
		player = (CharacterClass)other.GetComponent (typeof(CharacterClass));
	}

	void OnTriggerStay2D (Collider2D other)
	{

		player = (CharacterClass)other.GetComponent (typeof(CharacterClass));
		
		if (player) {

			// This applies the value from the last moving frame, so the first contact applies
			// zero.
			player.ApplySlow (speedScaleDown);

			if (player.Speed != Vector2.zero) {
				lifeRemaining -= Time.deltaTime;

				percentageLife = lifeRemaining * (1.0f / totalLifespan);
				// A half-worn drift (percentageLife 0.5) gives a slow of 0.25.
				speedScaleDown = (1.0f - percentageLife) / 2.0f;
				
				if (lifeRemaining <= 0.0f) {
					//get rid of the drift
					SoundManager.PlaySound (collapseSound);
					player.RemoveSlow ();
					Destroy (gameObject);
				} else {
					//show appropriate sprite
					int spriteIndex = Mathf.FloorToInt (((1 - percentageLife) * sprites.Length));
					// With 4 sprites and percentageLife 0.6, the index is floor(0.4*4)=1; life is
					// above zero here, so it stays in range.
					sRenderer.sprite = sprites [spriteIndex];
				}
			}
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		player = (CharacterClass)other.GetComponent (typeof(CharacterClass));
		
		if (player) {
			player.RemoveSlow ();
		}
	}
}
