/*
 * Moves this light to the party's player position every frame.
 */
using UnityEngine;

public class PlayerLight : PixelLight {
	private void Update() {
		this.transform.position = PartyManager.GetPlayerPosition();
	}
}
