using UnityEngine;

public class CharacterUnlocker : MonoBehaviour {
    public GameObject unlocker;
    public int charInt = 3;

	// Use this for initialization
	void Start () {
		// charInt indexes the unlocked-characters array, so it must lie inside that array's
		// bounds.
		if (!(GameStatsManager.GetCharactersUnlocked()[charInt]))
        {
            GameObject.Instantiate(unlocker, transform.position, transform.rotation);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
