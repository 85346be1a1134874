using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Placed in each level scene. In Awake, before any Start reads the party, makes the party chosen in
/// the Long Hall at this object's position and hands it to PartyManager.
/// </summary>
public class PartySpawner : MonoBehaviour {

	void Awake () {
		// Each level's party counts its word copies from zero.
		BuffBleed.count = BuffDamage.count = BuffDR.count = BuffHealth.count = BuffKnockBack.count = BuffLeech.count = 0;
		CharacterClass[] prefabs = PartyManager.GetPartyPrefabs ();
		List<PlayerEffect>[] effects = GameStatsManager.getEffects ();
		int[] healths = GameStatsManager.GetHP ();
		CharacterClass[] party = new CharacterClass[prefabs.Length];
		for (int i = 0; i < prefabs.Length; i++) {
			party[i] = Instantiate (prefabs[i], transform.position, Quaternion.identity) as CharacterClass;
			party[i].AddPlayerEffects (effects[i]);
			// Set after the words, so a health word's higher maximum does not clamp it.
			party[i].SetHealth (healths[i]);
			party[i].gameObject.SetActive (i == PartyManager.GetCurrentIndex ());
		}
		PartyManager.SetParty (party);
	}
}
