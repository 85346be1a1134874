/*
 * Plays a checkpoint animation only on levels listed in Overworld.TeleLevels, starting it once the
 * current character gets near, and spawns floating text when animationComplete is called.
 */
using UnityEngine;
using System.Linq;

public class Checkpoint : Scenery {
	
	const int AWARE_RANGE = 200;
	
	public TextDisplay checkpointText;
	private Animator anim;
	
	private bool teleLevel;

	// Use this for initialization
	void Start () {
		anim = gameObject.GetComponent<Animator>();
		anim.speed = 0;
		
		
		if(Overworld.TeleLevels.Contains(GameStatsManager.getLevelProgress() + 1))
			teleLevel = true;
		else
			gameObject.GetComponent<SpriteRenderer>().enabled = false;
	}
	
	void Update(){
		if(teleLevel){
			Vector3 charPos = PartyManager.GetCurrentChar().transform.position;
			// Example: for a checkpoint at x 1000, animation starts once the character's x passes
			// 800.
			if(charPos.x > transform.position.x - AWARE_RANGE){
				anim.speed = 1;
			}
		}
	}
	
	public void animationComplete(){
		Instantiate(checkpointText, new Vector3(transform.position.x + 160f, transform.position.y - 328f, -5), transform.rotation);
	}
	
	
}
