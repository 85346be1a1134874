/*
 * Keeps the party alive while the player learns to move. Health is refilled until the lead
 * character passes distanceAway on x. Then the HUD appears and a popup freezes the game until
 * Submit is pressed. After that, health is still never left below half.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressionTutorial : MonoBehaviour {

	// Use this for initialization
    public GameObject[] HUD;
    private CharacterClass[] party;
    public float distanceAway;
    private bool untravelled = true;
    public GameObject Firstpopup;
    const float MIN_HEALTH_FRACTION = 0.5f;
	void Start () {
        Firstpopup.SetActive(false);
        party = PartyManager.GetParty();
        foreach (GameObject g in HUD)
        {
            g.SetActive(false);
        }

	}
	
	// Update is called once per frame
	void Update () {
        if (untravelled){
            if (PartyManager.GetCurrentChar().transform.position.x > distanceAway){
                foreach (GameObject g in HUD)
                {
                    g.SetActive(true);
                }
                untravelled = false;
                Time.timeScale = 0.0f;
                InputManager.blocked = true;
                Firstpopup.SetActive(true);

            }else{
                PartyManager.HealAll();
            }
        }
        // With a maximum health of 40, a health of 15 is raised to 20 on every frame.
        foreach(CharacterClass c in party){
            if(c.GetHealth()< c.GetMaxHealth()*MIN_HEALTH_FRACTION){
                c.SetHealth((int)(c.GetMaxHealth() * MIN_HEALTH_FRACTION));
            }
        }
        if (Input.GetButtonDown("Submit") && Firstpopup.activeInHierarchy){
            Firstpopup.SetActive(false);
            // The game resumes at time scale 1, not at any earlier scale.
            Time.timeScale = 1;
            InputManager.blocked = false;
        }
	}
}
