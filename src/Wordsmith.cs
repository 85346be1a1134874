/*
 * Builds and runs a menu for spending tiles on words and equipping one word per character. Start
 * pulls the tile count, each word's progress and total, the unlocked characters and their stored
 * WordsmithBuff effects from GameStatsManager into the currentWords and currentCharacters arrays,
 * then hides the menu. UI callbacks (HoverWord, ClickWord, HoverCharacter, ShowToAdd, AttachBuff)
 * change that state, while Update handles Submit, Cancel and NextChar to close tutorials, step
 * back between panels and remove words. Equip changes go to GameStatsManager immediately, but word
 * progress is only written back by SaveProgress when the main menu is cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Wordsmith : MonoBehaviour {

	public GameObject MainHolder;
	public GameObject Menu;
	public GameObject WordList;
	public GameObject Characters;
	public GameObject unlockedAddable;
	public town townMap;
	public GameObject infoPanelPortraits;

	public GameObject tutorialWord;
	public GameObject tutorialEquip;

	/// <summary>
	/// Portrait images under infoPanelPortraits, inactive ones included; HoverWord fills them from
	/// slot 0 upward.
	/// </summary>
	Image[] infoPanelImages;

	public Sprite lockedTile;
	public Sprite unlockedTile;
	public Sprite boughtWord;

	public GameObject selector;
	/// <summary>
	/// World position the selector eases toward each frame; it starts at the selector's own
	/// position, so nothing moves until HoverWord sets a new one.
	/// </summary>
	Vector3 target;

	/// <summary>
	/// Only entries 0 and 2 are used here: 0 carries the add, equip or change label and 2 the
	/// remove label, both rewritten on each hover.
	/// </summary>
	public Image[] ControllerButtons;

	private Sprite[] portraits;


	/// <summary>
	/// One entry per unlocked character, packed from slot 0; charInt is the character's index into
	/// GameStatsManager data and portraits. Example: unlock flags false,true,true give slots 0 and
	/// 1 with charInt 1 and 2.
	/// </summary>
	struct ButtonLinks
	{
		public Button charButton;
		public int charInt;
		public List<WordsmithBuff.BuffType> words;
	}

	/// <summary>
	/// One entry per BuffType value in enum order; progress counts tiles spent and total the tiles
	/// required, and the word counts as bought when they are equal. UnlockTiles holds the Animators
	/// under the button, one per tile.
	/// </summary>
	struct WordLinks
	{
		public Button wordButton;
		public WordsmithBuff.BuffType type;
		public Animator[] UnlockTiles;
		public int progress;
		public int total;
	}

	/// <summary>
	/// Sized to all characters, so slots past the unlocked ones keep default values with a null
	/// words list.
	/// </summary>
	ButtonLinks[] currentCharacters;
	int characterHovered;

	public Scrollbar wordScroll;
	public Text mainText;
	public Text tiles;

	WordLinks[] currentWords;
	/// <summary>
	/// Indices into currentWords of bought words, in the order they were bought; ShowToAdd's button
	/// i and AttachBuff's unlockedNumber both refer to position i here.
	/// </summary>
	List<int> wordsUnlocked;
	int wordHovered;

	/// <summary>
	/// Height used by HoverWord to turn a button's local y into a scrollbar value.
	/// </summary>
	float viewPortSize = 360;

	List<WordsmithBuff>[] wordsmithEffects;
	Button[] wordButtons;

	/// <summary>
	/// Seconds since a tutorial slide appeared; Update ignores Submit for the first 0.2 s so a
	/// press in that window does not dismiss the slide.
	/// </summary>
	float timer;

	/// <summary>
	/// Indexed by word number in HoverWord, so the order must follow BuffType.
	/// </summary>
	string[] descriptions = {
		"Adds small damage over time effect.",
		"Increases damage dealt to enemies.",
		"Reduces damage taken from enemies.",
		"Increases maximum health.",
		"Increased knockback effect on attacks.",
		"Heal a small amount based on damage dealt to enemies."
	};

	//Runs before any Update();
	void Start () {
		characterHovered = 0;
		target = selector.transform.position;

		unlockedAddable.SetActive (false);

		tutorialWord.SetActive (false);
		tutorialEquip.SetActive (false);

		// These are activated first because GetComponentsInChildren without the true flag skips
		// inactive objects, and the buttons below are looked up through them.
		MainHolder.SetActive (true);
		Characters.SetActive (true);
		WordList.SetActive (true);

		infoPanelImages = infoPanelPortraits.GetComponentsInChildren<Image> (true);

		wordsUnlocked = new List<int>();

		//Determine the amount of total tiles to use
		tiles.text = GameStatsManager.getTiles().ToString ();

		// The enum's value count sets how many words exist; wordButtons, wordProgress and
		// wordTotals are indexed by the same i, so each needs at least that many entries.
		int totalBuffTypes = System.Enum.GetNames (typeof(WordsmithBuff.BuffType)).Length;
		//Gets all word buttons, and deactivates them (will activate them back up later)
		wordButtons = WordList.GetComponentsInChildren<Button> ();
		foreach (Button b in wordButtons) {
			b.gameObject.SetActive (false);
		}

		//Creates all grouped word objects and attaches the corresponding characters, the proper button, and the sprite visuals.
		currentWords = new WordLinks[totalBuffTypes];
		int[] wordProgress = GameStatsManager.getWordProgress ();
		int[] wordTotals = GameStatsManager.getWordTotals ();
		for (int i = 0; i < totalBuffTypes; i++) {
			currentWords [i].type = (WordsmithBuff.BuffType)i;
			currentWords [i].wordButton = wordButtons[i];
			currentWords [i].wordButton.gameObject.SetActive (true);

			// The "g" format gives the enum name; the first four characters are dropped for the
			// label, and a remainder under three characters is shown as "Damage Resist".
			string buttonName = currentWords [i].type.ToString("g").Remove (0, 4);
			if (buttonName.Length < 3) {
				buttonName = "Damage Resist";
			}
			currentWords [i].wordButton.GetComponentInChildren<Text> ().text = buttonName;
			currentWords [i].UnlockTiles = currentWords [i].wordButton.GetComponentsInChildren<Animator> ();
			currentWords [i].progress = wordProgress [i];
			currentWords [i].total = wordTotals [i];
			// A word already complete in saved data starts as bought.
			if (currentWords [i].progress == currentWords [i].total) {
				wordsUnlocked.Add (i);
				currentWords [i].wordButton.image.sprite = boughtWord;
			}
		}


		//Gets "Character" button objects and deactivates them.
		Button[] characterButtons = Characters.GetComponentsInChildren<Button> ();
		foreach (Button b in characterButtons) {
			b.gameObject.SetActive (false);
		}
		
		//Determines the total amount of characters
		bool[] charactersUnlocked = GameStatsManager.GetCharactersUnlocked ();
		portraits = GameStatsManager.GetPortraits ();

		//Finds all effects and store correctly, categorized by character.
		List<PlayerEffect>[] allEffects = GameStatsManager.getAllEffects ();
		wordsmithEffects = new List<WordsmithBuff>[GameStatsManager.NUMBER_OF_CHARACTERS];
		for (int i = 0; i < GameStatsManager.NUMBER_OF_CHARACTERS; i++) {
			wordsmithEffects [i] = new List<WordsmithBuff> ();
		}
		// allEffects is indexed by character; only WordsmithBuff entries are kept and other
		// PlayerEffects are ignored.
		for (int i = 0; i < allEffects.Length; i++) {
			foreach (PlayerEffect p in allEffects[i])
			{
				if(p is WordsmithBuff)
					wordsmithEffects[i].Add((WordsmithBuff)p);
			}
		}


		//Instantiates character objects for all existing characters, and creates blank lists for storing all possible WordTypes
		currentCharacters = new ButtonLinks[charactersUnlocked.Length];
		int index = 0;
		// index only advances for unlocked characters, so buttons are filled in order with no
		// gaps.
		for (int i = 0; i < charactersUnlocked.Length; i++) {
			if (charactersUnlocked[i])
			{
				currentCharacters[index].charInt = i;
				currentCharacters[index].charButton = characterButtons[index];
				currentCharacters[index].charButton.gameObject.SetActive(true);
				currentCharacters[index].charButton.image.sprite = portraits[i];
				currentCharacters[index].words = new List<WordsmithBuff.BuffType>();
				
				
				// HoverCharacter and HoverWord only look at the first word of this list.
				foreach(WordsmithBuff b in wordsmithEffects[i])
				{
					currentCharacters[index].words.Add(b.GetBuffType());
				}
				index +=1;

			}
		}

		//Disables the menu and extra buttons.
		WordsmithOff ();

		townMap.SelectLonghall ();
	}
	
	// Update is called once per frame
	void Update () {

		timer += Time.deltaTime;

		//Releases tutorial slides
		if (Input.GetButtonDown ("Submit") && tutorialWord.activeInHierarchy && timer > 0.2f) {
			GameStatsManager.current.tutorialWordsmithWord = true;
			tutorialWord.SetActive (false);
			WordsOn ();
		} else if (Input.GetButtonDown ("Submit") && tutorialEquip.activeInHierarchy && timer > 0.2f) {
			GameStatsManager.current.tutorialWordsmithEquip = true;
			tutorialEquip.SetActive (false);
			CharOn ();
		}


		// While a tutorial is showing, Cancel and NextChar are ignored. Cancel is checked against
		// Menu, Characters, WordList and unlockedAddable in that order, and only the first active
		// panel is handled in a frame.
		if (!tutorialWord.activeInHierarchy && !tutorialEquip.activeInHierarchy) {
			//Exits WordSmithing Menu (saving menu progress)
			if (Menu.activeInHierarchy && Input.GetButtonDown ("Cancel")) {
				WordsmithOff ();
				SaveProgress ();
		//Character Main Menu off, return to main menu.
			} else if (Characters.activeInHierarchy && Input.GetButtonDown ("Cancel")) {
				CharOff ();
				MenuOn ();
		//Word Buttons off, return to main menu
			} else if (WordList.activeInHierarchy && Input.GetButtonDown ("Cancel")) {
				WordsOff ();
				MenuOn ();
		//For adding specifically selected word
			} else if (unlockedAddable.activeInHierarchy && Input.GetButtonDown ("Cancel")) {
				//Return to selecting a new character
				CharOn ();
				unlockedAddable.SetActive (false);
			}

		//For removing word from all characters. 
			if (Input.GetButtonDown ("NextChar")) {
				if (WordList.activeInHierarchy) {
					// The word comes off every unlocked character, here and in GameStatsManager;
					// progress toward the word is kept. Slots past the unlocked ones have no list.
					for(int i=0; i < currentCharacters.Length; i++)
					{
						if (currentCharacters[i].words == null) continue;
						print (GameStatsManager.RemoveEffect(currentCharacters[i].charInt,currentWords[wordHovered].type));
						currentCharacters[i].words.Remove(currentWords[wordHovered].type);
						infoPanelImages[i].gameObject.SetActive(false);
					}
		//For removing word from one character.
				} else if (Characters.activeInHierarchy) {
					// CharOn afterwards reselects the hovered button.
					GameStatsManager.RemoveAllFromCharacter(currentCharacters[characterHovered].charInt);
					currentCharacters[characterHovered].words.Clear();
					CharOn();
				}
			}
		}

		//Animates the selector whenever it changes position to go between buttons
		selector.transform.position = Vector3.Lerp (selector.transform.position, target, 0.3f);

	}

	//Saves all progress into GSM to use persistent storage.
	void SaveProgress()
	{
		// The array is sized by GameStatsManager.WORDNUMBER but filled from currentWords, so that
		// constant must be at least the BuffType count.
		int[] toSave = new int[GameStatsManager.WORDNUMBER];
		for (int i = 0; i < currentWords.Length; i++) {
			toSave[i] = currentWords[i].progress;
		}
		GameStatsManager.setWordProgress (toSave);
	}


	/// <summary>
	/// Both sub-panels are hidden before the root is shown, so the menu always opens on its main
	/// page.
	/// </summary>
	public void WordsmithOn()
	{
		WordsOff ();
		CharOff ();
		MainHolder.SetActive(true);
		MenuOn ();
	}

	public void WordsmithOff()
	{
		WordsOff ();
		CharOff ();
		WordsOff ();
		MainHolder.SetActive (false);
		townMap.DisableWordsmith ();
	}

	/// <summary>
	/// The slide is only shown until its flag is set. Clearing the selection keeps menu buttons
	/// from reacting to Submit while the slide is up.
	/// </summary>
	public void TutorialWord()
	{
		if (!GameStatsManager.current.tutorialWordsmithWord)
		{
			tutorialWord.SetActive (true);
			EventSystem.current.SetSelectedGameObject (null);
			mainText.text = string.Empty;
			timer = 0;
		}
	}

	public void TutorialEquip()
	{
		if (!GameStatsManager.current.tutorialWordsmithEquip)
		{
			tutorialEquip.SetActive (true);
			EventSystem.current.SetSelectedGameObject (null);
			mainText.text = string.Empty;
			timer = 0;
		}
	}


	public void MenuOn()
	{

		Menu.SetActive (true);
		// Selects the first active Button under Menu so controller navigation starts there.
		EventSystem.current.SetSelectedGameObject (Menu.GetComponentInChildren<Button> ().gameObject);
		mainText.text = "Welcome to my humble abode. Here, you can inscribe words upon your allies to further augment your abilities!";
		ControllerButtons [2].gameObject.SetActive (false);
	}

	public void MenuOff()
	{
		Menu.SetActive (false);
	}

	public void WordsOn()
	{
		MenuOff ();

		WordList.SetActive (true);
		EventSystem.current.SetSelectedGameObject (WordList.GetComponentInChildren<Button> ().gameObject);
		setAnimState ();
		TutorialWord ();
	}

	public void WordsOff()
	{
		sidePanelPortraitsOff ();
		WordList.SetActive (false);
	}

	public void CharOn()
	{
		MenuOff ();
		Characters.SetActive (true);
		// Selects the button at characterHovered, so returning to the list lands on the last
		// hovered character.
		EventSystem.current.SetSelectedGameObject (Characters.GetComponentsInChildren<Button> ()[characterHovered].gameObject);
		TutorialEquip ();
	}

	public void CharOff()
	{
		Characters.SetActive (false);
	}

	public void sidePanelPortraitsOff()
	{
		infoPanelPortraits.SetActive (false);
	}

	/// <summary>
	/// The scrollbar value comes from the button's local y. A negative y is flipped, so y = -90
	/// gives 1 - 90/360 = 0.75. A positive y has 240 added (360/2 + 60) before the same division.
	/// </summary>
	public void HoverWord(int wordNumber)
	{
		wordHovered = wordNumber;
		target = currentWords[wordNumber].wordButton.transform.position;
		float yPos = wordButtons [wordNumber].transform.localPosition [1];
		if (yPos > 0) {
			yPos += viewPortSize / 2 + 60;
		} else {
			yPos *= -1;
		}
		wordScroll.value = 1 - yPos / viewPortSize;
		mainText.text = descriptions [wordNumber];
		int profileCounter = 0;

		infoPanelPortraits.SetActive (true);
		// Shows the portraits of the characters whose first equipped word is this word, packed
		// from image 0.
		for (int i = 0; i < GameStatsManager.NUMBER_OF_CHARACTERS; i++) {
			infoPanelImages[i].gameObject.SetActive (false);
			if (currentCharacters[i].words != null && currentCharacters[i].words.Count > 0 && 
			    currentCharacters[i].words[0] == currentWords[wordNumber].type)
				{
					infoPanelImages[profileCounter].gameObject.SetActive(true);
					infoPanelImages[profileCounter].sprite = portraits[currentCharacters[i].charInt];
					profileCounter +=1;
				}
		}

		// A bought word offers removal; any other word offers another tile.
		if (currentWords[wordNumber].progress == currentWords[wordNumber].total) {
			ControllerButtons [0].gameObject.SetActive (false);
			ControllerButtons [2].gameObject.SetActive (true);
			ControllerButtons [2].GetComponentInChildren<Text> ().text = "Remove all";
		} else {
			ControllerButtons [0].gameObject.SetActive (true);
			ControllerButtons [0].GetComponentInChildren<Text> ().text = "Add tile";
			ControllerButtons [2].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Needs a tile in stock and an unfinished word. The tile at the current progress index glows
	/// before progress increases; for example, at 2 of 4, tile 2 glows and progress becomes 3. The
	/// tile is taken from GameStatsManager immediately, while progress stays local until
	/// SaveProgress.
	/// </summary>
	public void ClickWord(int wordNumber)
	{
		if (GameStatsManager.getTiles() > 0 && currentWords[wordNumber].progress < currentWords[wordNumber].total)
		{
			currentWords[wordNumber].UnlockTiles[currentWords[wordNumber].progress].Play("glow");
			currentWords[wordNumber].progress+=1;
			GameStatsManager.subtractTiles (1);
			tiles.text = GameStatsManager.getTiles().ToString ();

			// Progress cannot pass total, so this path adds a word to wordsUnlocked at most once,
			// and every tile of the word glows.
			if (currentWords [wordNumber].progress == currentWords [wordNumber].total)
			{
				ControllerButtons[0].gameObject.SetActive(false);
				ControllerButtons[2].gameObject.SetActive(true);
				ControllerButtons[2].GetComponentInChildren<Text>().text = "Remove all";
				wordsUnlocked.Add (wordNumber);
				currentWords[wordNumber].wordButton.image.sprite = boughtWord;
				for (int i = 0; i < currentWords[wordNumber].UnlockTiles.Length; i++) {
					currentWords[wordNumber].UnlockTiles[i].Play ("glow");
				}
			}
		}
	}

	/// <summary>
	/// Expects a filled slot whose words list is not null. Names use a four-character length check
	/// before the "Damage Resist" fallback.
	/// </summary>
	public void HoverCharacter(int buttonNumber)
	{
		characterHovered = buttonNumber;
		string output = "Equipped : ";
		if (currentCharacters [buttonNumber].words.Count == 0)
		{
			 output = "No effects currently added.";
			ControllerButtons [0].gameObject.SetActive (true);
			ControllerButtons [0].GetComponentInChildren<Text> ().text = "Equip";
			ControllerButtons [2].gameObject.SetActive (false);
		}
		else
		{
			string buffString = currentCharacters[buttonNumber].words[0].ToString("g").Remove (0, 4);
			if (buffString.Length < 4)
			{
				buffString = "Damage Resist";
			}
			output+=buffString;
			ControllerButtons[0].gameObject.SetActive(true);
			ControllerButtons[0].GetComponentInChildren<Text>().text = "Change";
			ControllerButtons[2].gameObject.SetActive(true);
			ControllerButtons[2].GetComponentInChildren<Text>().text = "Remove word";
		}
		mainText.text = output;
	}

	/// <summary>
	/// Does nothing when no word is bought. All add buttons, inactive ones included, are hidden,
	/// then one is shown per bought word. This needs at least as many buttons as wordsUnlocked has
	/// entries.
	/// </summary>
	public void ShowToAdd()
	{
		if (wordsUnlocked.Count > 0) {
			Characters.SetActive (false);
			unlockedAddable.SetActive (true);
			Button[] addButtons = unlockedAddable.gameObject.GetComponentsInChildren<Button> (true);
			for (int i = 0; i < addButtons.Length; i++) {
				addButtons [i].gameObject.SetActive (false);
			}
			for (int i = 0; i < wordsUnlocked.Count; i++) {
				addButtons [i].gameObject.SetActive (true);
				Text buttonText = addButtons [i].gameObject.GetComponentInChildren<Text> ();
				buttonText.text = currentWords [wordsUnlocked [i]].type.ToString ("g").Remove (0, 4);
				if (buttonText.text.Length < 4) {
					buttonText.text = "Damage Resist";
				}
			
			}

			EventSystem.current.SetSelectedGameObject (addButtons [0].gameObject);
		}
	}

	/// <summary>
	/// A character holds one word: GameStatsManager and the local list are both cleared before the
	/// chosen word is added.
	/// </summary>
	public void AttachBuff(int unlockedNumber)
	{
		GameStatsManager.RemoveAllFromCharacter (currentCharacters [characterHovered].charInt);
		GameStatsManager.AddEffect (currentCharacters [characterHovered].charInt, currentWords [wordsUnlocked[unlockedNumber]].type);
		currentCharacters [characterHovered].words.Clear ();
		currentCharacters [characterHovered].words.Add (currentWords [wordsUnlocked[unlockedNumber]].type);
		unlockedAddable.SetActive (false);
		CharOn ();
	}


	/// <summary>
	/// GetComponentsInChildren includes the button's own Image at index 0, so tile j's image is at
	/// j+1 and the loop stops one short. Example: total 3, progress 1 and five tile images give
	/// tile 0 glowing, tiles 1 and 2 unselected, and tiles 3 and 4 hidden.
	/// </summary>
	private void setAnimState()
	{
		for (int i = 0; i < currentWords.Length; i++) {
			Image[] newWordTiles = currentWords[i].wordButton.GetComponentsInChildren<Image>(true);
			for (int j = 0; j < newWordTiles.Length -1 ; j++) {
				if (j < currentWords[i].total)
				{
					currentWords[i].UnlockTiles [j].Play ("unselect");
				}
				else
				{
					newWordTiles[j+1].gameObject.SetActive(false);
				}
				if (j < currentWords[i].progress)
				{
					currentWords[i].UnlockTiles [j].Play ("glow");
				}
			}
		}
	}
}
