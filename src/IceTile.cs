using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tile a hero slides on while touching it or any other ice tile. At slipperiness 1 the hero does
/// not slow down at all.
/// </summary>
public class IceTile : Tile {

	public float slipperiness = 0.9f;

	// The ice tiles the hero touches; a broken one (ThinIce) is null and no longer counts.
	static readonly List<IceTile> touched = new List<IceTile>();

	void OnTriggerEnter2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player) {
			touched.Add(this);
			player.ApplySlipperiness(slipperiness);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player) {
			touched.Remove(this);
			if(!touched.Exists(tile => tile != null)) {
				player.RemoveSlipperiness();
			}
		}
	}
}
