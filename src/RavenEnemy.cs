using UnityEngine;

public class RavenEnemy : Enemy {

	private float height;

	public override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	public override void Update () {
		
		//necessary for all enemies
		base.Update ();
		// Patrols every frame regardless of the player.
		Circle();
	}
	
	
	public void Circle()
	{
		time+=Time.deltaTime;
		// Reverses once time exceeds repeat, and also at edges or walls so it never flies off a
		// ledge or into a wall.
		if(time>repeat)
			FlipDirection();
		if(FacingEdge() || FacingWall())
			FlipDirection ();

		move.Fly(direction *speed, 0);
	}
}
