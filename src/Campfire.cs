/*
 * Runs the rest stop between levels: it shows the food the party collected and each member's
 * health, lets food be spent to heal living members, and ends the visit by either continuing to
 * the next level or returning to town. Start hides and disables the campfire objects and reads the
 * shared party and health arrays; finishDialogue later reveals them and picks which button has
 * focus. Both exits move the party's gold and tiles into GameStatsManager and empty the party's
 * food, gold and tiles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Campfire : MonoBehaviour {
	
    /// <summary>
    /// Health restored for each food spent in addHealth.
    /// </summary>
    private const int FOOD = 20;
    public Text foodCollected;
    /// <summary>
    /// Same array that GetHP returns, so changes made by addHealth write straight into
    /// GameStatsManager's stored health.
    /// </summary>
    private int[] Healths;
    public Slider[] healthBars;
    private CharacterClass[] Prefabs;
    public Image[] portraits;
    public Image[] Characters;
    public GameObject[] Banners;
    public Sprite boulder;
    public AudioClip campBGM;
    public GameObject confirmLeave;
    public GameObject[] campfireObjects;
    public GameObject finishPanel;

    private int initialFontSize;
    float timer;

    public GameObject returnButton;
    public GameObject continueButton;

    void Start()
    {
        
        initialFontSize = foodCollected.fontSize;
        finishPanel.SetActive(false);
        confirmLeave.SetActive(false);

        // Buttons stay disabled and objects stay hidden until activateButtons runs after the
        // dialogue.
        foreach (GameObject campfireObject in campfireObjects)
        {
            if(campfireObject.GetComponentsInChildren<Button>().Length> 0)
            {
                foreach (Button button in campfireObject.GetComponentsInChildren<Button>())
                {
                    button.enabled = false;
                }
            }
            campfireObject.SetActive(false);
        }


        SoundManager.EndBGM();
        SoundManager.PlayBGM(campBGM);

        foodCollected.text = PartyManager.GetFood().ToString();

        Healths = GameStatsManager.GetHP();

        Prefabs = GameStatsManager.getParty();

        // Healths.Length sets the count, so healthBars, portraits, Characters and Prefabs must
        // each have at least that many entries. A member at zero health is drawn with the boulder
        // sprite.
        for (int i = 0; i < Healths.Length; i++)
        {
            healthBars[i].value = (float)Healths[i] / (float)Prefabs[i].GetMaxHealth();

            portraits[i].sprite = Prefabs[i].gameObject.GetComponent<SpriteRenderer>().sprite;
            
            if (Healths[i] == 0)
            {
                Characters[i].sprite = boulder;
            }
        }
    }

    void Update()
    {
        if (PartyManager.GetFood() > 0)
        {
            timer += Time.deltaTime;
            // The size swings by floor(5·cos(10t)), from 5 points below to 5 points above the
            // starting size, with one full cycle about every 0.63 seconds.
            foodCollected.fontSize = initialFontSize + (int)Mathf.Floor(5 * Mathf.Cos(timer * 10));
            foodCollected.color = Color.green;
        }
        else
        {
            foodCollected.color = Color.white;
            foodCollected.fontSize = initialFontSize;
        }

        // While the leave prompt is open, Submit confirms the return to town, and Cancel closes
        // the prompt and puts focus back on the return button.
        if (confirmLeave.activeInHierarchy)
        {
            if (Input.GetButtonDown("Submit"))
            {
                Return();
            }
            else if (Input.GetButtonDown("Cancel"))
            {
                confirmLeave.SetActive(false);
                EventSystem.current.SetSelectedGameObject(returnButton);
            }
        }


        
    }

    public void Continue()
    {
        SoundManager.EndBGM();
        GameStatsManager.addGold(PartyManager.GetGold());
        GameStatsManager.addTiles(PartyManager.GetTiles());
        // Food is discarded rather than banked; gold and tiles are zeroed by subtracting their own
        // current amounts.
        PartyManager.SubtractFood(PartyManager.GetFood());
        PartyManager.SubtractGold(PartyManager.GetGold());
        PartyManager.SubtractTiles(PartyManager.GetTiles());

        Overworld.LevelLoad(GameStatsManager.getLevelProgress() + 2);
    }

    public void CancelTrip()
    {
        // Invoke finds the method by its string name, so renaming leaveConfirm breaks this call
        // without a compile error.
        Invoke("leaveConfirm", .1f);
    }

    private void leaveConfirm()
    {
        confirmLeave.SetActive(true);
        // Clears UI focus; the prompt is then answered through Submit and Cancel in Update.
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Banks gold and tiles as Continue does, then discards the party, resets level progress to 0
    /// and loads the town scene.
    /// </summary>
    private void Return()
    {
        GameStatsManager.addGold(PartyManager.GetGold());
        GameStatsManager.addTiles(PartyManager.GetTiles());
        PartyManager.SubtractFood(PartyManager.GetFood());
        PartyManager.SubtractGold(PartyManager.GetGold());
        PartyManager.SubtractTiles(PartyManager.GetTiles());

        PartyManager.Destroy();
        GameStatsManager.SetLevelProgress(0);
        Application.LoadLevel("town");
    }

    public void addHealth(int index)
    {
        if (PartyManager.GetFood() > 0)
        {
            // Feeding needs food left, a living member (health above 0) and health below its
            // maximum. Each feeding costs one food and adds FOOD points.
            if (Healths[index] > 0)
            {
                if ((float)Healths[index] / (float)Prefabs[index].GetMaxHealth() < 1)
                {
                    PartyManager.SubtractFood(1);
                    foodCollected.text = PartyManager.GetFood().ToString();
                    Healths[index] = Healths[index] + FOOD;
                    healthBars[index].value = (float)Healths[index] / (float)Prefabs[index].GetMaxHealth();
                }
            }

        }

    }

    public void finishDialogue()
    {
        Invoke("activateButtons", .001f);
    }

    private void activateButtons()
    {
        foreach (GameObject campfireObject in campfireObjects)
        {
            campfireObject.SetActive(true);
            if(campfireObject.GetComponentsInChildren<Button>().Length > 0)
            {
                foreach (Button button in campfireObject.GetComponentsInChildren<Button>())
                {
                    button.enabled = true;
                }
            }
        }

        // Walks from the last slot down, so the final selection lands on the banner of the
        // lowest-index living member. Banners of members at zero health are hidden.
        for (int i = Healths.Length - 1; i > -1; i--)
        {
            if (Healths[i] == 0)
            {
                Banners[i].SetActive(false);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(Banners[i].GetComponentInChildren<Button>().gameObject);
            }
        }

        // Continue is offered only while MAX_LEVEL_CAP exceeds progress + 2; otherwise the finish
        // panel replaces it. Example: with a cap of 5 and progress 3, 5 > 5 is false, so the
        // finish panel shows.
        if(Overworld.MAX_LEVEL_CAP > GameStatsManager.getLevelProgress() + 2)
        {
            finishPanel.SetActive(false);
            continueButton.SetActive(true);
        }
        else
        {
            finishPanel.SetActive(true);
            continueButton.SetActive(false);
        }
        




        // At level progress 0 the continue button is hidden even when the cap would allow it.
        if(GameStatsManager.getLevelProgress() == 0)
        {
            continueButton.SetActive(false);
        }
    }

}
