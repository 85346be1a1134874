/*
 * Town hub that routes building buttons to the blacksmith shop, the wordsmith, or the LongHall
 * scene, and shows the player's gold. The shop holds two upgrade trees, offense and defense, each
 * an array of Buyable entries linked by parent and child indices. Start rebuilds each entry's
 * purchase count from GameStatsManager shop progress and sets its sprites. BlacksmithBuy spends
 * gold, raises the count, applies the stat bonus, and reveals children. Item codes are type * 100
 * + index. Counts go back to GameStatsManager only when saveShopProgress runs, when the wordsmith
 * closes or the LongHall is entered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class town : MonoBehaviour {

    public AudioClip townBGM;
    public Building[] buildings;
    public Button MenuButton;
    public Wordsmith wordsmithy;
    public Text Gold;
    /// <summary>
    /// Row 0 is offense and row 1 is defense; each cell holds how many levels of that item have
    /// been bought.
    /// </summary>
    private int[,] shopProgress;

    public string[] buildingDescriptions;
    public Text buildingText;

    // The blacksmith variables
    public GameObject Blacksmith;
    public GameObject BlacksmithType;
    public Buyable[] BlacksmithOffense;
    public Buyable[] BlacksmithDefense;
    public Text[] BlacksmithItemInfo;
    public GameObject BlacksmithGoldIcon;
    /// <summary>
    /// Seconds since the last purchase. Shine effects stay on and Cancel is ignored until it passes
    /// 0.67.
    /// </summary>
    public float timer;

    //Item codes are 2 numbers. First letter defines blacksmith type
    //Second letter defines selected item in that blacksmith type.


    [System.Serializable]
    public struct Building
    {
        public Button button;
        public Sprite hover;
        public Sprite offHover;
        public string name;
    }

    [System.Serializable]
    public struct Buyable {
        public string Upgradetext;
        public string DescriptionText;

        public GameStatsManager.flatDamageBonuses Otype;
        public GameStatsManager.flatDefenseBonuses Dtype;
        public GameStatsManager.percentBonuses Ptype;

        public int parent;
        public int[] children;
        public bool unlocked;

        public Button UpgradeButton;

        public Sprite Available;
        public Sprite AvailableSelected;
        public Sprite Unavailable;
        public Sprite UnavailableSelected;

        public Image BoughtAnimation;
        public Image ShineAnimation;

        public bool Multiple;
        public int Index;
        public int[] UpgradeCost;

        public bool flatUpgrade;
        public float[] upgradeValue;
    }

    // Use this for initialization
    void Start () {
        // Shows the second Image found under the blacksmith button only when gold is above 2000.
        if (GameStatsManager.getGold() > 2000)
        {
            buildings[0].button.gameObject.GetComponentsInChildren<Image>()[1].gameObject.SetActive(true);
        }
        else
        {
            buildings[0].button.gameObject.GetComponentsInChildren<Image>()[1].gameObject.SetActive(false);
        }

        SoundManager.PlayBGM(townBGM);
        shopProgress = GameStatsManager.GetShopProgress();
        for (int i = 0; i < BlacksmithOffense.Length; i++)
        {
            // Any nonzero restored count means the item was bought, which makes its children
            // purchasable.
            BlacksmithOffense[i].Index = shopProgress[0, i];
            if (BlacksmithOffense[i].Index != 0)
            {
                BlacksmithOffense[i].unlocked = true;
            }
        }
        for (int i = 0; i < BlacksmithDefense.Length; i++)
        {
            BlacksmithDefense[i].Index = shopProgress[1, i];
            if (BlacksmithDefense[i].Index != 0)
            {
                BlacksmithDefense[i].unlocked = true;
            }
        }
        // Hides the shop; the selection it sets is then replaced by buildings[1].
        DisableBlackSmith();
        EventSystem.current.SetSelectedGameObject(buildings[1].button.gameObject);
        setInactiveShine();

        // Determine whether buyable item should be locked or unlocked
        for (int i = 0; i < BlacksmithOffense.Length; i++)
        {
            // Fully bought items get the bought overlay; otherwise the sprite shows whether the
            // prerequisite is met.
            if( BlacksmithOffense[i].Index == BlacksmithOffense[i].UpgradeCost.Length)
            {
                BlacksmithOffense[i].BoughtAnimation.gameObject.SetActive(true);
                BlacksmithOffense[i].UpgradeButton.image.sprite = BlacksmithOffense[i].Available;
            }
            else if( (BlacksmithOffense[i].parent == -1) || (BlacksmithOffense[BlacksmithOffense[i].parent].unlocked))
            {
                BlacksmithOffense[i].BoughtAnimation.gameObject.SetActive(false);
                BlacksmithOffense[i].UpgradeButton.image.sprite = BlacksmithOffense[i].Available;
            }
            else
            {
                BlacksmithOffense[i].BoughtAnimation.gameObject.SetActive(false);
                BlacksmithOffense[i].UpgradeButton.image.sprite = BlacksmithOffense[i].Unavailable;
            }
        }
        for (int i = 0; i < BlacksmithDefense.Length; i++)
        {
            if (BlacksmithDefense[i].Index == BlacksmithDefense[i].UpgradeCost.Length)
            {
                BlacksmithDefense[i].BoughtAnimation.gameObject.SetActive(true);
                BlacksmithDefense[i].UpgradeButton.image.sprite = BlacksmithDefense[i].Available;
            }
            else if ((BlacksmithDefense[i].parent == -1) || (BlacksmithDefense[BlacksmithDefense[i].parent].unlocked))
            {
                BlacksmithDefense[i].BoughtAnimation.gameObject.SetActive(false);
                BlacksmithDefense[i].UpgradeButton.image.sprite = BlacksmithDefense[i].Available;
            }
            else
            {
                BlacksmithDefense[i].BoughtAnimation.gameObject.SetActive(false);
                BlacksmithDefense[i].UpgradeButton.image.sprite = BlacksmithDefense[i].Unavailable;
            }
        }
        buildingHover(2);
        Gold.text = GameStatsManager.getGold().ToString();
    }

	// Update is called once per frame
	void Update () {
        Gold.text = GameStatsManager.getGold().ToString();
        timer += Time.deltaTime;
        // Cancel steps back one level: from an item list to the type chooser, or from the chooser
        // out of the shop. It checks only element 0 of each tree to tell which view is showing.
        if( timer > 0.67 )
        {
            setInactiveShine();
            if( Input.GetButtonDown("Cancel") && Blacksmith.activeInHierarchy )
            {
                bool nonType = false;
                if( (BlacksmithOffense[0].UpgradeButton.IsActive()) ||
                    (BlacksmithDefense[0].UpgradeButton.IsActive()))
                {
                    nonType = true;
                }
                if( nonType )
                {
                    EnableBlackSmith();
                }
                else
                {
                    DisableBlackSmith();
                }
            }
        }
        // Restores focus when nothing is selected, so keyboard and controller input keep working.
        if( EventSystem.current.currentSelectedGameObject == null )
        {
            EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
        }
	}
    /// <summary>
    /// foreach copies each struct, but UpgradeButton is a reference, so SetActive still reaches the
    /// real button.
    /// </summary>
    private void setActiveGroup(Buyable[] upgrades) {
        foreach (Buyable b in upgrades) {
            b.UpgradeButton.gameObject.SetActive(true);
        }
    }
    private void setInactiveGroup(Buyable[] upgrades){
        foreach (Buyable b in upgrades) {
            b.UpgradeButton.gameObject.SetActive(false);
        }
    }

    private void setInactiveShine() {
        for (int i = 0; i < BlacksmithOffense.Length; i++)
        {
            BlacksmithOffense[i].ShineAnimation.gameObject.SetActive(false);
        }
        for (int i = 0; i < BlacksmithDefense.Length; i++)
        {
            BlacksmithDefense[i].ShineAnimation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the type-chooser view: both trees are hidden, the greeting replaces the info texts,
    /// and town and menu input are disabled. includeInactive finds the gold indicator even when it
    /// is already hidden.
    /// </summary>
    public void EnableBlackSmith() {
        Blacksmith.SetActive(true);
        buildingHover(0);
        buildings[0].button.gameObject.GetComponentsInChildren<Image>(true)[1].gameObject.SetActive(false);
        MenuButton.enabled = false;
        BlacksmithType.SetActive(true);
        BlacksmithGoldIcon.SetActive(false);
        BlacksmithItemInfo[0].text = "Welcome friend! If you're in need of upgrades for your weapons and armour, I'm the one you come to see.";
        for (int i = 1; i < BlacksmithItemInfo.Length; i++)
        {
            BlacksmithItemInfo[i].text = string.Empty;
        }

        setInactiveGroup(BlacksmithOffense);
        setInactiveGroup(BlacksmithDefense);
        DisableTown();
        EventSystem.current.SetSelectedGameObject(BlacksmithType.GetComponentsInChildren<Button>()[0].gameObject);
    }

    /// <summary>
    /// Purchases stay only in the local arrays here; saveShopProgress does not run.
    /// </summary>
    public void DisableBlackSmith() {
        Blacksmith.SetActive(false);
        buildingHover(1);
        MenuButton.enabled = true;
        EnableTown();
        EventSystem.current.SetSelectedGameObject(buildings[0].button.gameObject);
    }

    /// <summary>
    /// 0 gives offense and 1 gives defense; any other value logs an error and falls back to
    /// offense.
    /// </summary>
    private Buyable[] findType(int type) {
     	switch(type) {
            case 0:
                return BlacksmithOffense;
            case 1:
                return BlacksmithDefense;
            default:
                Debug.LogError("Coding error, 'findBuyable' switch statement fail");
                return BlacksmithOffense;
        }
    }

    /// <summary>
    /// Switches from the type chooser to one tree and focuses its first item.
    /// </summary>
    public void SelectType(int type)
    {
        Buyable[] buyables = findType(type);
        for( int i = 0; i < buyables.Length; i++ )
        {
            // Shows only roots and items whose parent has been bought; buyables is the array
            // itself, so the struct entries are read in place.
            if( buyables[i].parent == -1 || (buyables[buyables[i].parent].unlocked) )
            {
                buyables[i].UpgradeButton.gameObject.SetActive(true);
            }
            else
            {
                buyables[i].UpgradeButton.gameObject.SetActive(false);
            }
        }
        BlacksmithType.SetActive(false);
        BlacksmithGoldIcon.SetActive(true);
        EventSystem.current.SetSelectedGameObject(buyables[0].UpgradeButton.gameObject);
    }

    /// <summary>
    /// Example: code 103 is defense item 3. upgradeIndex is the next level to buy, or the last
    /// level when the item is maxed. For 3 costs and an Index of 3 it is 2, the gain text is
    /// cleared, and the last cost is shown.
    /// </summary>
    public void displayText(int itemCode) {
        int typeCode = (itemCode) / 100;
        int itemIndex = (itemCode % 100);
        int upgradeIndex = 0;
        string gainText = string.Empty;
        string gainNumberText = string.Empty;

        Buyable[] buyables = findType(typeCode);
        Buyable current = buyables[itemIndex];

        if (current.Index <= current.UpgradeCost.Length - 1) {
            upgradeIndex = current.Index;
        } else {
            upgradeIndex = current.Index - 1;
        }

        if (!current.flatUpgrade)
        {
            // gainText is the stat's current total, and gainNumberText is what the shown level
            // adds.
            gainText = GameStatsManager.getPercentage(current.Ptype) + "% ";
            gainNumberText = "+" + current.upgradeValue[upgradeIndex] + "%";
        }
        else if( typeCode == 0)
        {
            gainText = GameStatsManager.getFlatDamage(current.Otype) + " ";
            gainNumberText = "+"+current.upgradeValue[upgradeIndex];
        }
        else if (typeCode == 1)
        {
            gainText = GameStatsManager.getFlatDefense(current.Dtype) + " ";
            gainNumberText = "+" + current.upgradeValue[upgradeIndex];
        }

        if (current.Index > current.UpgradeCost.Length - 1) {
            gainNumberText = string.Empty;
        }

        BlacksmithItemInfo[0].text = current.Upgradetext + "\n \n" + current.DescriptionText;
        // Progress reads like "1/3" and is placed 20 units below the item's button.
        BlacksmithItemInfo[1].text = current.Index + "/" + current.UpgradeCost.Length;
        Vector3 newPos = current.UpgradeButton.transform.position;
        newPos[1] = newPos[1] - 20;
        BlacksmithItemInfo[1].transform.position = newPos;
        BlacksmithItemInfo[2].text = gainText;
        BlacksmithItemInfo[3].text = gainNumberText;
        BlacksmithItemInfo[4].text = current.UpgradeCost[upgradeIndex].ToString();

        // The cost turns red when the player cannot afford it.
        if (GameStatsManager.getGold() < current.UpgradeCost[upgradeIndex])
        {
            BlacksmithItemInfo[4].color = Color.red;
        }
        else
        {
            BlacksmithItemInfo[4].color = Color.white;
        }
    }

    /// <summary>
    /// The highlight variant depends on whether the prerequisite is met, not on how many levels
    /// were bought.
    /// </summary>
    public void hoverOffense(int index) {
        if (unlocked(index, true)) {
            BlacksmithOffense[index].UpgradeButton.image.sprite = BlacksmithOffense[index].AvailableSelected;
        } else {
            BlacksmithOffense[index].UpgradeButton.image.sprite = BlacksmithOffense[index].UnavailableSelected;
        }
    }

    public void hoverDefense(int index) {
        if (unlocked(index, false)) {
            BlacksmithDefense[index].UpgradeButton.image.sprite = BlacksmithDefense[index].AvailableSelected;
        } else {
            BlacksmithDefense[index].UpgradeButton.image.sprite = BlacksmithDefense[index].UnavailableSelected;
        }
    }

    public void deselectOffense(int index) {
        if (unlocked(index, true)) {
            BlacksmithOffense[index].UpgradeButton.image.sprite = BlacksmithOffense[index].Available;
        } else {
            BlacksmithOffense[index].UpgradeButton.image.sprite = BlacksmithOffense[index].Unavailable;
        }
    }

    public void deselectDefense(int index) {
        if (unlocked(index, false)) {
            BlacksmithDefense[index].UpgradeButton.image.sprite = BlacksmithDefense[index].Available;
        } else {
            BlacksmithDefense[index].UpgradeButton.image.sprite = BlacksmithDefense[index].Unavailable;
        }
    }

    /// <summary>
    /// Tells whether an item may be bought because it is a root or its parent is bought; this
    /// differs from the struct field unlocked, which marks the item itself as bought.
    /// </summary>
    private bool unlocked(int index, bool offense){
        if( offense ) {
            if( BlacksmithOffense[index].parent == -1 || 
                (BlacksmithOffense[BlacksmithOffense[index].parent].unlocked )) {
                return true;
            }
            return false;
        } else {
            if( BlacksmithDefense[index].parent == -1 || 
                (BlacksmithDefense[BlacksmithDefense[index].parent].unlocked )) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Writes through the array element, because callers hold only struct copies.
    /// </summary>
    private void setUnlocked(int type, int index) {
        switch(type) {
            case 0:
                BlacksmithOffense[index].unlocked = true;
                BlacksmithOffense[index].Index++;
                break;
            case 1:
                BlacksmithDefense[index].unlocked = true;
                BlacksmithDefense[index].Index++;
                break;
            default:
                Debug.LogError("Coding error, 'unlockable' switch statement fail");
                break;
        }
    }

    /// <summary>
    /// current is a copy taken before setUnlocked, so current.Index stays at the pre-purchase level
    /// for cost, value and the maxed check. Example: Index 2 with 3 costs pays UpgradeCost[2],
    /// applies upgradeValue[2], shows the bought overlay, and the array's Index becomes 3.
    /// </summary>
    public void BlacksmithBuy(int itemCode) {
        int typeCode = (itemCode) / 100;
        int itemIndex = (itemCode % 100);
        Buyable[] buyables = findType(typeCode);
        Buyable current = buyables[itemIndex];

        // The purchase needs an unbought level and enough gold for that level.
        if (current.Index <= (current.UpgradeCost.Length - 1) && current.UpgradeCost[current.Index] <= GameStatsManager.getGold()) {
            if ((current.parent == -1) || (findType(typeCode)[current.parent].unlocked)) {
                MyAnalytics.BuyUpgrade(current);
                GameStatsManager.subtractGold(current.UpgradeCost[current.Index]);
                setUnlocked(typeCode, itemIndex);
                if (current.flatUpgrade)
                {
                    if(typeCode == 0)
                    {
                        GameStatsManager.AddFlatDamage(current.Otype, current.upgradeValue[current.Index]);
                    }
                    else if(typeCode == 1)
                    {
                        GameStatsManager.AddFlatDefense(current.Dtype, current.upgradeValue[current.Index]);
                    }
                }
                else
                {
                    GameStatsManager.AddPercentage(current.Ptype, current.upgradeValue[current.Index]);
                }
                if (current.Index == (current.UpgradeCost.Length - 1)) {
                    current.BoughtAnimation.gameObject.SetActive(true);
                }
                current.ShineAnimation.gameObject.SetActive(true);
                // Restarts the shine window; Update clears the shine and re-allows Cancel after
                // 0.67 seconds.
                timer = 0.0f;
                // displayText reads the array, so it shows the new level.
                displayText(itemCode);
                // Children become visible and purchasable right away.
                foreach (int child in current.children) {
                    buyables[child].UpgradeButton.image.sprite = buyables[child].Available;
                    buyables[child].UpgradeButton.gameObject.SetActive(true);
                }
            }
        }
    }

    // Saves shop progress to the game stats
    private void saveShopProgress()
    {
        // Only as many columns as each tree has entries are overwritten; any other cells keep the
        // values read in Start.
        for( int i = 0; i < BlacksmithOffense.Length; i++ )
        {
            shopProgress[0, i] = BlacksmithOffense[i].Index;
        }
        for (int i = 0; i < BlacksmithDefense.Length; i++)
        {
            shopProgress[1, i] = BlacksmithDefense[i].Index;
        }
        GameStatsManager.SetShopProgress(shopProgress);
    }

    /// <summary>
    /// Hands control to the wordsmith panel with town and menu input disabled.
    /// </summary>
    public void EnableWordsmith() {
        buildingHover(0);
        MenuButton.enabled = false;
        DisableTown();
        wordsmithy.WordsmithOn();
    }

    /// <summary>
    /// Saves shop progress, re-enables the town, and returns focus to buildings[2].
    /// </summary>
    public void DisableWordsmith() {
        buildingHover(3);
        MenuButton.enabled = true;
        saveShopProgress();
        EnableTown();
        EventSystem.current.SetSelectedGameObject(buildings[2].button.gameObject);
    }

    public void SelectLonghall()
    {
        EventSystem.current.SetSelectedGameObject(buildings[1].button.gameObject);
    }

    /// <summary>
    /// Progress is saved before the scene loads, because these arrays do not survive the scene
    /// change.
    /// </summary>
    public void EnterLongHall() {
        saveShopProgress();
        Application.LoadLevel("LongHall");
    }

    private void DisableTown() {
        foreach (Building b in buildings) {
            b.button.enabled = false;
        }
    }

    private void EnableTown() {
        foreach (Building b in buildings) {
            b.button.enabled = true;
        }
    }

    /// <summary>
    /// building is an index into buildingDescriptions.
    /// </summary>
    public void buildingHover(int building) {
        buildingText.text = buildingDescriptions[building];
    }
}
