/*
 * Sets each of the three party members' HP to their max health, then initializes PartyManager.
 */
using UnityEngine;

public class TutorialPartySetter : MonoBehaviour {

	// Use this for initialization
	void Start () {
		CharacterClass[] p = GameStatsManager.getParty ();
		int[] HP = new int[3];
		for (int i = 0; i < HP.Length; i++){
			HP[i] = p[i].GetMaxHealth();
		}
		GameStatsManager.SetHP (HP);
		PartyManager.init ();
	}
}
