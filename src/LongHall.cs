using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class LongHall : MonoBehaviour {

    public GameObject[] characters;
    public Sprite[] pictures;
    public Sprite DEFAULTSPRITE;
    public Image[] selectedPortraits;
    public GameObject WarningPanel;
    public GameObject longhallObjects;
    public GameObject[] infoPanels;
    public PanelText[] CharacterStats;
    public CharacterClass[] prefabs;
    public string[] Bios;
    public Image[] specImage;
    public GameObject outworldDoor;
    public Button TutorialMessage;
    public GameObject QuickStart;

    /// <summary>
    /// Three party slots, where -1 marks an empty slot. Slot order is the order handed to setParty.
    /// </summary>
    int[] selected = { -1, -1, -1 };
    GameObject prevSelected;
    int prevSelectedChar;


	// Use this for initialization
	void Start () {
        // TutorialMessage may sit under longhallObjects, so it is enabled again after the loop
        // that disables every button.
        if(GameStatsManager.current.tutorialLonghall){
            TutorialMessage.gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(TutorialMessage.gameObject);
            Button[] buttons = longhallObjects.GetComponentsInChildren<Button>();
            foreach( Button b in buttons){
                b.enabled = false;
            }
            TutorialMessage.enabled = true;
        }
        else{
            TutorialMessage.gameObject.SetActive(false);
        }

        pictures = GameStatsManager.GetPortraits();
        WarningPanel.SetActive(false);
        foreach (GameObject g in infoPanels){
            g.SetActive(false);
        }

        //Unlock characters
        bool[] unlocked = GameStatsManager.GetCharactersUnlocked();
        // characters and specImage need at least as many entries as there are unlock flags.
        for (int i = 0; i < unlocked.Length; i++)
        {
            if (unlocked[i] == true)
            {
                characters[i].SetActive(true);
                specImage[i].gameObject.SetActive(false);
            }
            else
            {
                characters[i].SetActive(false);
                specImage[i].gameObject.SetActive(false);
            }
        }
        
        //Set Stats
        for(int i = 0; i < prefabs.Length; i++){
            setStats(i);
        }

        //Set quick start
        Image[] images = QuickStart.GetComponentsInChildren<Image>();
        int[] party = GameStatsManager.getPartyIndex();
        // There is one quick-start image per party member, so the saved party needs at least as
        // many entries as there are images.
        for(int i = 0; i < images.Length; i++){
            images[i].sprite = pictures[party[i]];
        }
	}
	
	// Update is called once per frame
	void Update () {

        //Close out warning panel with ESC and return with ESC
        if (Input.GetButtonDown("Cancel") && WarningPanel.activeInHierarchy)
        {
            CloseWarning();
        }
        else if (Input.GetButtonDown("Cancel"))
        {
            ReturnHubTown();
        }

        //Show special image / bio
        if (Input.GetButtonDown("NextChar") && characterSelected()){
            showSpec(prevSelectedChar);
        }
        // Releasing the button restores the stat text that showSpec cleared.
        if(Input.GetButtonUp("NextChar")){
            specImage[prevSelectedChar].gameObject.SetActive(false);
            setStats(prevSelectedChar);
        }

        //Make sure there is always a selected object
        if (EventSystem.current.currentSelectedGameObject != null){
            prevSelected = EventSystem.current.currentSelectedGameObject;
        }
        else{
           EventSystem.current.SetSelectedGameObject(prevSelected);
        }

        //Same party shortcut
        if (Input.GetButtonDown("Start")){
            sameParty();
        }
        
	}

    //Conditional to check if a character status is being shown
    bool characterSelected(){
        bool r = false;
        for(int i = 0; !r && i < infoPanels.Length; i++){
            r = infoPanels[i].activeInHierarchy;
        }
        return r;
    }

    //Close out Tutorial panel on Longhall
    public void CloseTutorial(){
        TutorialMessage.gameObject.SetActive(false);
        GameStatsManager.current.tutorialLonghall = false;
        Button[] buttons = longhallObjects.GetComponentsInChildren<Button>();
        foreach(Button b in buttons){
            b.enabled = true;
        }
        EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
    }

    //loads your previous party
    void sameParty(){
        GameStatsManager.setParty(GameStatsManager.getPartyIndex());
        Application.LoadLevel("Overworld");
    }

    //Populate character status information
    void setStats(int charNumber){
        CharacterStats[charNumber].attackBase.text = "ATTK: " + prefabs[charNumber].BaseDamage;
        // The bonus reads "+flat+percent%", each the hero's own type plus all. For example, a wood
        // hero with 3 from its class type plus 2 from all, with 10% all and 5% wood, gets "+5+15%".
        CharacterStats[charNumber].attackBonus.text = "+" + (GameStatsManager.getFlatDamage(prefabs[charNumber].flatDamageType) + GameStatsManager.getFlatDamage(GameStatsManager.flatDamageBonuses.all)) + "+" + (GameStatsManager.getPercentage(GameStatsManager.percentBonuses.all) + GameStatsManager.getPercentage(prefabs[charNumber].percentDamageType)) + "%";
        CharacterStats[charNumber].healthBase.text = "HP: " + prefabs[charNumber].GetMaxHealth();
        CharacterStats[charNumber].healthBonus.text = "+" + GameStatsManager.GetHealthBonus();
        CharacterStats[charNumber].defenseBase.text = "DEF: " + prefabs[charNumber].baseDR;
        CharacterStats[charNumber].defenseBonus.text = "+" + (GameStatsManager.getFlatDefense(GameStatsManager.flatDefenseBonuses.allDR) + GameStatsManager.getFlatDefense(prefabs[charNumber].flatDefenseType));
        CharacterStats[charNumber].Bio.text = string.Empty;
    }


    //Display special image and bio instead on information
    void showSpec(int charNumber){
        specImage[prevSelectedChar].gameObject.SetActive(true);
        CharacterStats[charNumber].attackBase.text = string.Empty;
        CharacterStats[charNumber].attackBonus.text = string.Empty;
        CharacterStats[charNumber].healthBase.text = string.Empty;
        CharacterStats[charNumber].healthBonus.text = string.Empty;
        CharacterStats[charNumber].defenseBase.text = string.Empty;
        CharacterStats[charNumber].defenseBonus.text = string.Empty;
        CharacterStats[charNumber].Bio.text = Bios[charNumber];
    }

    //Returns player to town
    public void ReturnHubTown(){
        Application.LoadLevel("town");
    }

    //Sets party and loads Overworld, displays warning panel if team is not full
    public void ContinueOverworld(){
        // Moving on needs all three slots filled.
        if (!selected.Contains(-1)){
            GameStatsManager.setParty(selected);
            Application.LoadLevel("Overworld");
        }
        else{
            // Focus is saved here so CloseWarning can return to it.
            prevSelected = EventSystem.current.currentSelectedGameObject;
            WarningPanel.SetActive(true);
            Button[] buttons = longhallObjects.GetComponentsInChildren<Button>();
            foreach (Button b in buttons)
            {
                b.enabled = false;
            }
        }
    }

    //Close out warning panel
    public void CloseWarning()
    {
        WarningPanel.SetActive(false);
        Button[] buttons = longhallObjects.GetComponentsInChildren<Button>();
        foreach (Button b in buttons)
        {
            b.enabled = true;
        }
        EventSystem.current.SetSelectedGameObject(prevSelected);
        prevSelected.GetComponentInChildren<Button>().Select();
    }

    //Add character to list if empty slot
    public void addCharacter(int index)
    {
        // The character goes into the lowest empty slot. Duplicates and a full party are ignored.
        // For example, {2,-1,-1} with addCharacter(4) becomes {2,4,-1}.
        if (selected.Contains(-1) && !selected.Contains(index))
        {
            int empty = System.Array.IndexOf(selected, -1);
            selected[empty] = index;
            selectedPortraits[empty].sprite = pictures[index];
            // Once the last slot is filled, focus jumps to the door.
            if (!selected.Contains(-1))
            {
                EventSystem.current.SetSelectedGameObject(outworldDoor);
            }
            characters[index].GetComponentInChildren<Button>().interactable = false;
        }
    }

    //Remove a character from team
    public void Remove(int index)
    {
        // index is a slot, not a character; an empty slot has nothing to remove.
        if (selected[index] == -1)
        {
            return;
        }
        characters[selected[index]].GetComponentInChildren<Button>().interactable = true;
        selected[index] = -1;
        selectedPortraits[index].sprite = DEFAULTSPRITE;
    }

    //Activates character status panel on hover
    public void CharacterHover(int index){
        infoPanels[index].SetActive(true);
        prevSelectedChar = index;
    }

    //Deactivates status panel if not hovering over a character or move to a new character
    public void CharacterOff(int index)
    {
        infoPanels[index].SetActive(false);
        specImage[index].gameObject.SetActive(false);
        setStats(index);
    }

    //Struct to hold postion and stat info
    [System.Serializable]
    public struct PanelText{
        public Text attackBase;
        public Text attackBonus;
        public Text healthBase;
        public Text healthBonus;
        public Text defenseBase;
        public Text defenseBonus;
        public Text Bio;
    }


}
