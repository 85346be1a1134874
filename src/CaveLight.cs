using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class CaveLight : PostLoader {

	[SerializeField]
	Blockhandler handler;

	public PlayerLight pLight;

	public Color startColor = Color.white;
	public Color endColor = Color.white;

	public float lightStart = 0.5f;

	private static List<FireLight> fires = new List<FireLight>();

	private float minY;
	private float maxY;
	private float playerY;


	/// <summary>
	/// Fires of the previous level, destroyed with it, are dropped first, so only this level's
	/// fires remain.
	/// </summary>
	public override void PostLoad(LoadedBlock[] blocks){

		fires.RemoveAll(fire => fire == null);

		// Vertical range spans the first to the last block, each shifted by the camera's MIN_Y, as
		// CameraControl.SetMinY shifts a block's minY.
		minY = blocks [0].minY + CameraControl.MIN_Y;
		maxY = blocks [blocks.Length - 1].minY + CameraControl.MIN_Y;
		playerY = PartyManager.GetCurrentChar ().transform.position.y;

		float progress;
		foreach (FireLight p in fires) {
			progress = Mathf.InverseLerp(minY, maxY, p.transform.position.y + p.offset.y);
			if (progress < lightStart){
				p.enabled = false;
			}
		}
	}

	void Update (){
		// Only the lowest height reached counts, so the shadow colour never goes back as the
		// player climbs.
		playerY = Mathf.Min (PartyManager.GetCurrentChar ().transform.position.y, playerY);
		float progress = Mathf.InverseLerp(minY, maxY, playerY);
		LightManager.ShadowColor = Color.Lerp (startColor, endColor, progress);

		// The player light switches on once and stays on.
		if (!pLight.enabled && progress >= lightStart) {
			pLight.enabled = true;
		}
	}

	public static void AddFire(FireLight fire){
		fires.Add (fire);

	}
}
