/*
 * Runs the title screen: Start plays the title music, hides every sub-panel and save-slot button,
 * and restores the analytics consent and screen-shake toggles from saved settings. The menu
 * buttons open the info, options or save-file panels, disabling the main buttons while a panel is
 * open, and Update closes the open panel on Cancel. Save slots are PlayerPrefs strings keyed by
 * the SaveFiles names. getFiles enables the slots that hold data, and load parses the chosen one
 * line by line into GameStatsManager. After a load the status panel shows, and 1.5 s later Update
 * switches to the "town" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using UnityEngine.EventSystems;

public class Title : MonoBehaviour {
	/// <summary>
	/// Slot names double as PlayerPrefs keys, and each value's ordinal is its index into
	/// filesButtons, so filesButtons needs five entries in the same order.
	/// </summary>
	private enum SaveFiles {SAVE1, SAVE2, SAVE3, SAVE4, SAVE5};

	public AudioClip titleBGM;
	public GameObject Info, optionsPanel, optionsFirst;
	public Toggle allowData;
	public GameObject fileList;
	public Toggle[] filesButtons;
	public Toggle screenShake;
	public Button[] menuButtons;
	public GameObject statusPanel;
	public Text statusText;
	/// <summary>
	/// Seconds the status panel has been visible; it is set back to zero when the scene change
	/// fires.
	/// </summary>
	private float timer;

	// Use this for initialization
	void Start () {
		SoundManager.PlayBGM(titleBGM);
		statusPanel.SetActive (false);
		fileList.SetActive (false);
		foreach (Toggle button in filesButtons) {
			button.isOn = false;
			button.gameObject.SetActive (false);
		}
		Info.SetActive (false);
		// On first run the key is absent, so consent is stored as 1, but neither the analytics
		// call nor the toggle is touched this session.
		if (PlayerPrefs.HasKey ("AllowData")) {
			bool allowed = PlayerPrefs.GetInt ("AllowData") == 1;
			MyAnalytics.StaticSetAnalytics (allowed);
			allowData.isOn = allowed;
		} else {
			PlayerPrefs.SetInt("AllowData", 1);
		}
		screenShake.isOn = GameStatsManager.getScreenShake ();
	}
	
	// Update is called once per frame
	void Update () {
		// At most one Cancel branch runs per frame, checked in the order info, file list, options.
		if (Input.GetButtonDown ("Cancel") && Info.activeInHierarchy) {
			HideInfo ();
		} else if (Input.GetButtonDown ("Cancel") && fileList.activeInHierarchy) {
			hideFiles ();
		} else if ( Input.GetButtonDown ("Cancel") && optionsPanel.activeInHierarchy ){
			HideOptions();
		}
		// Counts frame time only while the status panel is up, e.g. about 90 frames at 60 fps
		// before loading "town".
		if (statusPanel.activeInHierarchy) {
			timer += Time.deltaTime;
			if (timer > 1.5){
				timer = 0;
				statusPanel.SetActive(false);
				Application.LoadLevel("town");
			}
		}
		// If a mouse click clears the selection, focus goes back to the first menu button so
		// keyboard and gamepad navigation keep working.
		if (EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(menuButtons[0].gameObject);
		}
	}

	public void NewGameStart() {
		int[] party = { 0, 1, 2 };
		GameStatsManager.setParty (party);
		Application.LoadLevel ( "Lore" );
	}
	public void ShowInfo(){
		buttonsOff ();
		Info.SetActive (true);
	}
	public void HideInfo (){
		Info.SetActive (false);
		buttonsOn ();
		// Selecting twice in a row leaves menuButtons[1] as the focused button.
		EventSystem.current.SetSelectedGameObject(menuButtons[0].gameObject);
		EventSystem.current.SetSelectedGameObject(menuButtons[1].gameObject);
	}
	public void ShowOptions(){
		// The scrollbars are filled from SoundManager before the panel opens, so they show the
		// current volumes.
		SoundSettings ();
		optionsPanel.SetActive (true);
		buttonsOff ();
		EventSystem.current.SetSelectedGameObject (optionsFirst);
	}
	public void HideOptions(){
		// Scrollbar values are written back to SoundManager on close, before the panel is hidden.
		CloseSound ();
		optionsPanel.SetActive (false);
		buttonsOn ();
		EventSystem.current.SetSelectedGameObject (menuButtons [3].gameObject);
	}
	public void GoToCredits(){
		Application.LoadLevel( "Credits" );
	}
	public void hideFiles(){
		fileList.SetActive (false);
		buttonsOn ();
		EventSystem.current.SetSelectedGameObject (menuButtons [2].gameObject);
	}
	public void getFiles(){
		buttonsOff ();
		fileList.SetActive (true);
		// Every slot is first reset to a disabled "Empty" button, so a slot whose key is gone
		// shows nothing stale.
		for (int i = 0; i < filesButtons.Length; i++) {
			filesButtons [i].gameObject.SetActive (true);
			filesButtons[i].GetComponentInChildren<Text>().text = "Empty";
			filesButtons[i].interactable = false;
		}
		//Get list of files
		Queue saveFiles = new Queue ();
		// A name is queued only if its key exists, in enum order SAVE1 to SAVE5.
		foreach (SaveFiles s in System.Enum.GetValues( typeof(SaveFiles))) {
			if (PlayerPrefs.HasKey (s.ToString ("g"))) {
				saveFiles.Enqueue(s.ToString("g"));
			}
		}
		while (saveFiles.Count > 0) {
			// Parsing the name back gives the slot index, e.g. "SAVE3" parses to 2 and updates
			// filesButtons[2].
			SaveFiles file = (SaveFiles)System.Enum.Parse ( typeof(SaveFiles), (string)saveFiles.Dequeue());
			filesButtons[(int)file].GetComponentInChildren<Text>().text = "Game Save";
			filesButtons[(int)file].interactable = true;
		}
		// With no saves nothing is selected here, and Update's null check then puts focus on
		// menuButtons[0].
		bool selected = false;
		for (int i = 0; !selected && i < filesButtons.Length; i++) {
			// The first slot that holds a save takes the focus.
			if (filesButtons[i].interactable){
				EventSystem.current.SetSelectedGameObject( filesButtons[i].gameObject );
				selected = true;
			}
		}
	}
	/// <summary>
	/// button is the slot index, 0 to 4 for SAVE1 to SAVE5. Each line of the save is one record
	/// whose first character is a tag, and lines starting with '/' are skipped.
	/// </summary>
	public void load(int button){
		SaveFiles file = (SaveFiles)button;
		Queue lines = new Queue ();
		string ln;
		using (StringReader sr = new StringReader(PlayerPrefs.GetString(file.ToString ("g")))) {
			while ((ln = sr.ReadLine()) != null) {
				if (ln[0] != '/') {
					lines.Enqueue (ln);
				}
			}
			sr.Close ();
		}
		// Records are applied in file order, and a repeated tag is applied again.
		while (lines.Count != 0) {
			ln = lines.Dequeue ().ToString ();
			switch (ln [0]) {
			case 'g':					//Gold
				ln = ln.TrimStart ('g');
				GameStatsManager.addGold (int.Parse (ln));
				break;
			case 'c':					//Character states
				ln = ln.TrimStart('c');
				// Tab-separated booleans where field i is character i, e.g. "ctrue\tfalse" sets
				// character 0 on and character 1 off; TrimEnd strips trailing whitespace.
				string[] chars = ln.Split('\t');
				for ( int i = 0; i < chars.Length; i ++){
					GameStatsManager.SetCharacterState(i, bool.Parse(chars[i].TrimEnd()));
				}
				break;
			case 'l': 					//Level progress
				ln = ln.TrimStart('l');
				GameStatsManager.LoadProgress(int.Parse(ln));
				break;
			case 'e': 					//EnemiesKilled stat
				ln = ln.TrimStart('e');
				GameStatsManager.LoadEnemiesKilled(int.Parse(ln));
				break;
			case 's':					//Shop progress
				ln = ln.TrimStart('s');
				string[] shops = ln.Split('\t');
				// The flat field list fills the grid row by row with a row stride of 10, so entry
				// [1,2] reads shops[12].
				int[,] shopData = new int[GameStatsManager.BLACKSMITHTYPES, GameStatsManager.BLACKSMITHLENGTH];
				for (int i = 0; i < GameStatsManager.BLACKSMITHTYPES; i++) {
					for (int j = 0; j < GameStatsManager.BLACKSMITHLENGTH; j++) {
						shopData [i, j] = int.Parse (shops [i * 10 + j]);
					}
				}
				GameStatsManager.SetShopProgress(shopData);
				break;
			case 'w':					//Wordsmith level
				ln = ln.TrimStart('w');
				string[] wlines = ln.Split('\t');
				// The field count comes from the current word progress array, so the record must
				// hold at least that many fields.
				int[] wData = new int[GameStatsManager.getWordProgress().Length];
				for (int i = 0; i < GameStatsManager.getWordProgress().Length; i ++){
					wData[i] = int.Parse(wlines[i]);
				}
				GameStatsManager.setWordProgress(wData);
				break;
			case 'p':					//Active Perks
				ln = ln.TrimStart('p');
				string[] playerPerks = ln.Split('\t');
				// Each character's effects are removed first. A field starting with "n" after
				// leading spaces leaves that character without a perk; any other field is parsed
				// case-insensitively as a BuffType name.
				for (int i = 0; i < GameStatsManager.NUMBER_OF_CHARACTERS; i++) {
					GameStatsManager.RemoveAllFromCharacter (i);
					if (!playerPerks [i].TrimStart (' ').StartsWith ("n")) {
						WordsmithBuff.BuffType perk = (WordsmithBuff.BuffType)System.Enum.Parse (typeof(WordsmithBuff.BuffType), playerPerks [i], true);
						GameStatsManager.AddEffect (i, perk);
					}
				}
				break;
			case 't':					//Tiles
				ln = ln.TrimStart('t');
				// Subtracting the current count before adding makes the result the saved value,
				// e.g. current 12 and saved 30 give 30.
				GameStatsManager.subtractTiles( GameStatsManager.getTiles() );
				GameStatsManager.addTiles( int.Parse(ln) );
				break;
			case 'b':					//Blacksmith Upgrades
				ln = ln.TrimStart('b');
				string[] upgs = ln.Split('\t');
				// Starts from the current upgrade values, so blank fields keep them and only
				// non-blank fields overwrite.
				float[] upgData = GameStatsManager.upgradeSave();
				for (int i = 0; i < upgs.Length; i++) {
					if (upgs[i].Trim().Length != 0){
						upgData[i] = float.Parse(upgs[i].Trim());
					}
				}
				GameStatsManager.upgradeLoad(upgData);
				break;
			default :
				Debug.LogError( "Unknown lines in save file" );
				break;
			}
		}
		// The menu buttons stay disabled while Update counts down to the scene change.
		fileList.SetActive (false);
		statusText.text = "File loaded";
		statusPanel.SetActive (true);
	}
	private void buttonsOff(){
		foreach (Button b in menuButtons) {
			b.enabled = false;
		}
	}
	private void buttonsOn(){
		foreach (Button b in menuButtons) {
			b.enabled = true;
		}
	}
	public void SoundSettings(){
		// Passing true includes inactive children. Hierarchy order must be master, SFX, BGM, which
		// changeSound also relies on.
		Scrollbar[] bars = optionsPanel.gameObject.GetComponentsInChildren<Scrollbar> (true);
		bars [0].value = SoundManager.GetMasterVol ();
		bars [1].value = SoundManager.GetSFXVol ();
		bars [2].value = SoundManager.GetBGMVol ();
	}
	public void CloseSound(){
		changeSound (0);
		changeSound (1);
		changeSound (2);
	}
	public void setScreenShake(){
		GameStatsManager.setScreenShake (screenShake.isOn);
	}
	/// <summary>
	/// i picks both the scrollbar and the channel: 0 master, 1 SFX, 2 BGM; any other value does
	/// nothing.
	/// </summary>
	public void changeSound(int i){
		Scrollbar[] bars = optionsPanel.gameObject.GetComponentsInChildren<Scrollbar> (true);
		switch (i) {
		case 0:
			SoundManager.SetMasterVol (bars [i].value);
			break;
		case 1:
			SoundManager.SetSFXVol (bars [i].value);
			break;
		case 2:
			SoundManager.SetBGMVol (bars [i].value);
			break;
		}
	}
}
