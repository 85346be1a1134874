using UnityEngine;

/// <summary>
/// A tile a hero slides on while touching it. At slipperiness 1 the hero does not slow down at all.
/// </summary>
public class IceTile : Tile {

	public float slipperiness = 0.9f;

	void OnTriggerEnter2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player) {
			player.ApplySlipperiness(slipperiness);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player) {
			player.RemoveSlipperiness();
		}
	}
}
