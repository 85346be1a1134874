/*
 * In-game menu that animates a panel open by stepping through a sprite array, then shows option
 * buttons, and plays the frames backwards to close. The flags opening and closing and the
 * fractional frame position timer2 are shared state: closeMenu and MenuClick set them, and Update
 * advances them each frame. The save-slot, sound and controls panels disable the main buttons
 * while they are open, and Cancel in Update backs out of whichever one is showing. Saving reads
 * stats from GameStatsManager, writes them as tagged text lines, and stores the text in
 * PlayerPrefs under the slot's enum name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using System.Collections.Generic;

public class menu : MonoBehaviour {
    /// <summary>
    /// Seconds the Success notice has been visible; Update hides the notice and resets this to 0.
    /// </summary>
    private float timer;
    public Image menuPanel;
    public GameObject buttons;
    public GameObject menuButton;

    public GameObject panelInput;
    /// <summary>
    /// One toggle per save slot, indexed by the SaveFiles ordinal, so it needs at least five
    /// entries.
    /// </summary>
    public Toggle[] filesButtons;
    public GameObject Buildings;
    public GameObject Success;

    public Toggle screenShake;

    /// <summary>
    /// Index 0 is the closed panel and the last index is the fully open panel.
    /// </summary>
    public Sprite[] menuAnimation;

	public GameObject Sound;
	public GameObject Controls;

	// Menu animation variables
	private bool opening;
	private bool closing;
	/// <summary>
	/// Fractional frame position in menuAnimation: 0 when closed, Length - 1 when open.
	/// </summary>
	private float timer2;

	// Use this for initialization
	void Start () {
		// Starts closed, with every sub-panel hidden; the toggle takes the stored screen-shake
		// setting.
		menuPanel.sprite = menuAnimation [0];
		buttons.SetActive (false);
		panelInput.SetActive (false);
        Success.SetActive(false);
        Sound.SetActive(false);
        Controls.SetActive(false);
        screenShake.isOn = GameStatsManager.getScreenShake();
    }
	
	// Update is called once per frame
	void Update () {
		// At most one branch runs per frame. The first needs the first option button enabled,
		// which is false while a sub-panel has disabled the buttons. The second hides the save
		// panel, and its MenuClick then closes the menu because timer2 is above 0.
		if (Input.GetButtonDown ("Cancel") && buttons.activeInHierarchy && 
            buttons.GetComponentsInChildren<Button>()[0].enabled) {
			closeMenu ();
		} else if (Input.GetButtonDown ("Cancel") && panelInput.activeInHierarchy) {
            panelInput.SetActive(false);
            MenuClick();
		} else if (Sound.activeInHierarchy && Input.GetButtonDown("Cancel")) {
			CloseSound();
		} else if (Controls.activeSelf && Input.GetButtonDown("Cancel")) {
            CloseControls();
        }

        // timer grows after the check, so the notice hides on the first frame where more than 2
        // seconds have built up.
        if (Success.activeInHierarchy)
        {
            if (timer > 2f)
            {
                Success.SetActive(false);
                timer = 0.0f;
            }
            timer += Time.deltaTime;
        }

        // Advances about 30 frames per second, stopping at the last index so a long frame stays
        // within the array.
        if (opening && (timer2 < (menuAnimation.Length - 1))) {
			// Example: at 60 fps each frame adds about 0.5, so a 10-sprite array reaches frame 9
			// after about 18 frames.
			timer2 = Mathf.Min(timer2 + Time.deltaTime*30f, menuAnimation.Length - 1);
			menuPanel.sprite = menuAnimation [(int)System.Math.Floor(timer2)];
			// At full open: building buttons are flipped off, options are shown, the menu button
			// is disabled, and the first option takes focus.
			if (timer2 >= (menuAnimation.Length - 1) && (!closing)) {
				opening = false;
				buildingsToggle ();
				buttons.SetActive (true);
				menuButton.GetComponent<Button> ().enabled = false;
				EventSystem.current.SetSelectedGameObject (buttons.GetComponentsInChildren<Button> () [0].gameObject);
			}
		}
		if (closing && (timer2 > 0)) {
			timer2 = Mathf.Max(timer2 - Time.deltaTime * 30f, 0);
			// Ceiling rounds toward the higher frame while closing; timer2 stops at 0, so the final
			// step stays in range.
			menuPanel.sprite = menuAnimation [(int)System.Math.Ceiling(timer2)];
			// At full close: building buttons are flipped back on and focus returns to the menu
			// button.
			if (timer2 <= 0 && !opening) {
				closing = false;
				timer2 = 0;
				buildingsToggle ();
				menuButton.GetComponent<Button> ().enabled = true;
                EventSystem.current.SetSelectedGameObject (menuButton);
            }
		}
	}

    /// <summary>
    /// Member names are the PlayerPrefs keys, and ordinals match both filesButtons indices and
    /// saveGame's button argument.
    /// </summary>
    enum SaveFiles
    {
        SAVE1,
        SAVE2,
        SAVE3,
        SAVE4,
        SAVE5
    }

    /// <summary>
    /// Has no effect while opening runs. It starts the reverse animation from the last frame and
    /// hides the options at once.
    /// </summary>
    public void closeMenu() {
		if (!opening) {
			timer2 = (menuAnimation.Length - 1);
			menuButton.GetComponent<Button> ().enabled = true;
			buttons.SetActive (false);
			closing = true;
			opening = false;
		}
	}

	/// <summary>
	/// Acts as a toggle: a timer2 above 0 means the menu is open or closing, so it closes;
	/// otherwise it opens from frame 0.
	/// </summary>
	public void MenuClick() {
		menuButton.GetComponent<Button> ().enabled = true;
		if (timer2 > 0) {
			closeMenu ();
		} else {
			timer2 = 0;
			opening = true;
			closing = false;
		}
	}

    /// <summary>
    /// Hides the options, resets every slot label to "Empty", then relabels each slot that already
    /// has a PlayerPrefs key.
    /// </summary>
    public void saveOptions() {
        buttons.SetActive(false);
        menuButton.GetComponent<Button>().enabled = false;
        panelInput.SetActive(true);

        for (int i = 0; i < filesButtons.Length; i++)
        {
            filesButtons[i].GetComponentInChildren<Text>().text = "Empty";
            filesButtons[i].gameObject.SetActive(true);
            filesButtons[i].enabled = true;
        }

        Queue<string> q = new Queue<string>();
        foreach (SaveFiles s in System.Enum.GetValues(typeof(SaveFiles)))
        {
            if (PlayerPrefs.HasKey(s.ToString("g")))
            {
                q.Enqueue(s.ToString("g"));
            }
        }

        while (q.Count > 0)
        {
            // Turns the stored key name back into the enum, whose ordinal picks the slot button,
            // for example "SAVE3" gives index 2.
            SaveFiles s = (SaveFiles)System.Enum.Parse(typeof(SaveFiles), q.Dequeue());
            filesButtons[(int)s].GetComponentInChildren<Text>().text = "Game Save";
        }
        EventSystem.current.SetSelectedGameObject(filesButtons[0].gameObject);
    }

    /// <summary>
    /// Example: button 2 casts to SAVE3, which becomes the key. Each data line is a one-letter tag
    /// and a space followed by tab-separated values; lines starting with "//" are section labels.
    /// </summary>
    public void saveGame(int button) {
        SaveFiles saveFile = (SaveFiles)button;

        StringWriter sw = new StringWriter();
        int[,] shopProgress = GameStatsManager.GetShopProgress();
        int[] wordProgress = GameStatsManager.getWordProgress();
        bool[] charactersUnlocked = GameStatsManager.GetCharactersUnlocked();
        int overallProgress = GameStatsManager.getOverallProgress();
        int goldCount = GameStatsManager.getGold();
        float[] bonuses = GameStatsManager.upgradeSave();
        int enemiesKilled = GameStatsManager.GetEnemiesKilled();
        List<PlayerEffect>[] effects = GameStatsManager.getAllEffects();
        
        sw.WriteLine("// Begin Save File");
        sw.WriteLine("// Shop Progress");
        sw.Write("s ");
        // Writes the shop grid row by row, all of one type before the next, as a single line.
        for (int i = 0; i < GameStatsManager.BLACKSMITHTYPES; i++)
        {
            for (int j = 0; j < GameStatsManager.BLACKSMITHLENGTH; j++)
            {
                sw.Write(shopProgress[i, j] + "\t");
            }
        }
        sw.WriteLine();
        sw.Write("w ");
        for (int i = 0; i < wordProgress.Length; i++)
        {
            sw.Write(wordProgress[i] + "\t ");
        }
        sw.WriteLine();
        sw.Write("p ");
        // Writes one entry per character: the name of its first effect's buff type, read as a
        // WordsmithBuff, or "n" when it has no effects.
        for (int i = 0; i < GameStatsManager.NUMBER_OF_CHARACTERS; i++)
        {
            if( effects[i].Count > 0)
            {
                WordsmithBuff w = (WordsmithBuff) effects[i][0];
                sw.Write(w.GetBuffType().ToString("g")+"\t");
            }
            else
            {
                sw.Write("n\t");
            }
        }
        sw.WriteLine();
        sw.WriteLine("// Characters Unlocked");
        sw.Write("c ");
        // bool.ToString gives "True" or "False", and the last value has no trailing tab.
        for (int i = 0; i < charactersUnlocked.Length; i++)
        {
            if( i != charactersUnlocked.Length - 1)
            {
                sw.Write(charactersUnlocked[i] + "\t");
            }
            else
            {
                sw.Write(charactersUnlocked[i]);
            }
        }
        sw.WriteLine();
        sw.WriteLine("// Levels Unlocked");
        sw.Write("l ");
        sw.WriteLine(overallProgress);
        sw.WriteLine("// Enemies Killed");
        sw.Write("e ");
        sw.WriteLine(enemiesKilled);
        sw.WriteLine("// Gold");
        sw.Write("g ");
        sw.WriteLine(goldCount);
        sw.WriteLine("// Tiles");
        sw.Write("t ");
        sw.WriteLine(GameStatsManager.getTiles());
        sw.WriteLine("// Bonuses");
        sw.Write("b ");
        // The bonuses line has no closing newline.
        for (int i = 0; i < bonuses.Length; i++)
        {
            sw.Write(bonuses[i] + "\t");
        }
        // Replaces any earlier save in this slot.
        PlayerPrefs.SetString(saveFile.ToString("g"), sw.ToString());
        sw.Close();

        // MenuClick closes the menu here because it is fully open, and the Success notice starts
        // its 2-second display.
        panelInput.SetActive(false);
        MenuClick();
        Success.SetActive(true);
    }

    /// <summary>
    /// Tears down the stat and sound managers before loading the Title scene.
    /// </summary>
    public void exitGame() {
        GameStatsManager.Destroy();
        SoundManager.EndBGM();
        SoundManager.Destroy();
        Application.LoadLevel("Title");
    }

    /// <summary>
    /// Flips rather than sets, so calls must pair up: one when opening completes and one when
    /// closing completes, which leaves buildings disabled while the menu is open.
    /// </summary>
    void buildingsToggle() {
        foreach (Button child in Buildings.GetComponentsInChildren<Button>()) {
            child.enabled = !child.enabled;
        }
    }

	/// <summary>
	/// Scrollbars are taken in hierarchy order as master, SFX and BGM, the same order ChangeSound
	/// uses.
	/// </summary>
	public void SoundSettings(){
		Sound.SetActive (true);
		foreach(Button child in buttons.GetComponentsInChildren<Button>()) {
			child.enabled = false;
		}
		menuButton.GetComponent<Button> ().enabled = false;
        Scrollbar[] bars = Sound.GetComponentsInChildren<Scrollbar>();
        bars[0].value = SoundManager.GetMasterVol();
        bars[1].value = SoundManager.GetSFXVol();
        bars[2].value = SoundManager.GetBGMVol();
        EventSystem.current.SetSelectedGameObject(bars[0].gameObject);
	}

	/// <summary>
	/// The bars are committed before the panel is hidden, because GetComponentsInChildren without
	/// includeInactive returns no scrollbars once the panel is inactive.
	/// </summary>
	public void CloseSound(){
        ChangeSound(0);
        ChangeSound(1);
        ChangeSound(2);
        Sound.SetActive (false);
		menuButton.GetComponent<Button> ().enabled = true;
		foreach(Button child in buttons.GetComponentsInChildren<Button>()) {
			child.enabled = true;
		}
		EventSystem.current.SetSelectedGameObject(buttons.GetComponentsInChildren<Button>()[0].gameObject);
    }

	/// <summary>
	/// i picks both the scrollbar and the volume setter; values other than 0–2 do nothing.
	/// </summary>
	public void ChangeSound(int i){
        Scrollbar[] bars = Sound.GetComponentsInChildren<Scrollbar>();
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

	/// <summary>
	/// Cancel in Update undoes this through CloseControls while Controls is active.
	/// </summary>
	public void ViewControls(){
		foreach(Button child in buttons.GetComponentsInChildren<Button>()) {
			child.enabled = false;
		}
		menuButton.GetComponent<Button> ().enabled = false;
		Controls.SetActive (true);
	}

	public void CloseControls(){
		foreach(Button child in buttons.GetComponentsInChildren<Button>()) {
			child.enabled = true;
		}
		menuButton.GetComponent<Button> ().enabled = true;
		Controls.SetActive (false);
		EventSystem.current.SetSelectedGameObject(buttons.GetComponentsInChildren<Button>()[0].gameObject);
    }

    public void setScreenShake() {
        GameStatsManager.setScreenShake(screenShake.isOn);
    }
}
