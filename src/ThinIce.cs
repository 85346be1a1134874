/*
 * Crumbles once a character has stood on it for totalLifespan seconds in total, moving or not. It
 * steps through its sprites as it wears and removes the character's slipperiness when it breaks.
 */
using UnityEngine;

public class ThinIce : IceTile
{
	
	private float lifeRemaining;

	protected SpriteRenderer sRenderer;
	public AudioClip crumbleSound;
	
	public Sprite[] sprites;
	
	public float totalLifespan = 0.2f;
	
	// Use this for initialization
	void Awake ()
	{
		sRenderer = (SpriteRenderer)GetComponent (typeof(SpriteRenderer));
	}

	void Start ()
	{
		lifeRemaining = totalLifespan;
	}

	private float percentageLife = 1.0f;
	
	void OnTriggerStay2D (Collider2D other)
	{
		
		CharacterClass player = (CharacterClass)other.GetComponent (typeof(CharacterClass));
		
		if (player) {

			lifeRemaining -= Time.deltaTime;
			percentageLife = lifeRemaining * (1.0f / totalLifespan);

			if (lifeRemaining <= 0.0f) {
				//get rid of the ice
				SoundManager.PlaySound (crumbleSound);
				player.RemoveSlipperiness ();
				Destroy (gameObject);
			} else {
				//show appropriate sprite
				int spriteIndex = Mathf.FloorToInt (((1 - percentageLife) * sprites.Length));
				// With a 0.2 s lifespan and 3 sprites, 0.1 s left gives index floor(0.5*3)=1.
				sRenderer.sprite = sprites [spriteIndex];
			}
		}
	}

}
