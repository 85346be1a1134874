using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;

/// <summary>
/// This is used at the Campfire between each level. This class gives characters that are alive a small chance to come
/// speak to each other.
/// </summary>
public class dialogue : MonoBehaviour {

	/// <summary>
	/// The amount of  letters to pass before playing an audio beep. 
	/// </summary>
	private const int BLIP_FREQUENCY = 1;

	/// <summary>
	/// Text boxes that will display the letters being typed.
	/// </summary>
	public UnityEngine.UI.Text[] dialogueBoxes;

	/// <summary>
	/// Image boxes that will display the image of whichever character is currently speaking (left of text)
	/// </summary>
	public UnityEngine.UI.Image[] imageBoxes;

	/// <summary>
	/// Array of potential sprite 2d images for the potential characters.
	/// </summary>
	public UnityEngine.Sprite[] Portraits;

	/// <summary>
	/// Array of audio clips to play for potential characters.
	/// </summary>
	public UnityEngine.AudioClip[] dialogueBlips;

	/// <summary>
	/// The GameObject dialogue screen for displaying all of the text and images.
	/// </summary>
	public UnityEngine.GameObject dialogueScreen;

	/// <summary>
	/// All characters currently alive (int representations).
	/// </summary>
	private int[] characters;

	/// <summary>
	/// The hit points of all characters.
	/// </summary>
	private int[] hp;

	/// <summary>
	/// The interact button for using main controls.
	/// </summary>
	public UnityEngine.GameObject abutton;

	/// <summary>
	/// A struct that's responsible for holding which character is talking, as well as the line they say.
	/// </summary>
	public struct Line{
		public int character;
		public String line;	
	}

	/// <summary>
	/// A string that holds all of the possible strings to be grabbed from dialogue options.
	/// </summary>
	private string characterFiles = String.Empty;

	/// <summary>
	/// Campfire script for calling the function to finish dialogue in the scene.
	/// </summary>
	public Campfire campfireScene;

	/// <summary>
	/// A queue responsible for holding all of the lines of dialogue that a selection outputs.
	/// </summary>
	private Queue Conversation = new Queue();
	/// <summary>
	/// A variable to save if this class is ended.
	/// </summary>
	private bool ended;

	/// <summary>
	/// If the program is currently typing out text into the text boxes.
	/// </summary>
	private bool isTyping;

	//Stores the speed that letters type onto the screen.
	public float typeSpeed = 0.05f;

	/// <summary>
	/// Stores the current string of the current line of dialogue.
	/// </summary>
	private string textToType;

	/// <summary>
	/// Stores the total amount of letters that have been typed onto the screen thusfar.
	/// </summary>
	private int lettersTyped;

	/// <summary>
	/// Stores the AudioClip that will currently be played.
	/// </summary>
	private AudioClip blip;

	/// <summary>
	/// Stores the amount of letters still required to be added before a beeping sound activates.
	/// </summary>
	private int blipCounter;

	/// <summary>
	/// Stores the time at which the last letter has been added
	/// </summary>
	private float timeOfLastLetter;


	/// <summary>
	/// Validates currently/previously in the game, if characters are alive, after which, it
	/// calculates based on existing conditions if dialogue should occur, and loads preset
	/// dialogue options from the Resources folder. The options are categorized by whether or
	/// not certain characters are still alive (ignoring current). Once dialogue is made,
	/// it will automatically begin the dialogue Coroutine.
	/// </summary>
	void Start () {
		dialogueScreen.SetActive (false);
		abutton.SetActive (false);
		// Cloned so that marking dead characters with -1 leaves the stored party index untouched.
		characters = (int[])GameStatsManager.getPartyIndex ().Clone ();
		Portraits = GameStatsManager.GetPortraits ();
		hp = GameStatsManager.GetHP ();
		if (Application.loadedLevelName != "CampfireTutorial" && Application.loadedLevelName != "JormungandrCampfire") {
		//Finds and validates all alive characters, and places all alive characters into a standardized ascending format.
		//This then allows the database to call dialogue further down.
			for (int i = 0; i < characters.Length; i++) {
				// Assumes hp is in the same order as the party and at least as long.
				if (hp[i] < 1) {
					characters[i] = -1;
				}
			}
			// Three compare-and-swaps sort exactly three entries into ascending order with -1
			// first; for example 3,-1,1 becomes -1,1,3.
			compareIndexes (0, 1);
			compareIndexes (1, 2);
			compareIndexes (0, 1);
			for (int i=0; i<characters.Length; i++) {
				if(characters[i] != -1)
					characterFiles += characters [i].ToString ();
			}

		//Gets all possible strings of alive characters for use in grabbing from Resources.
			string[] possiblePairings = getAllowed (characterFiles);
			// A conversation needs at least two living characters.
			if (characterFiles.Length > 1) {
				//Gets all objects in the asset file, and narrows to just the current group.
				UnityEngine.Object[] loadedDialogues = Resources.LoadAll ("Dialogue/", typeof(TextAsset));
				ArrayList allowedDialogues = new ArrayList ();
				for (int i = 0; i < loadedDialogues.Length; i++) {
					TextAsset t = (TextAsset)loadedDialogues [i];
					// A resource name must contain "-"; the part before it is matched against the
					// allowed pairings.
					String s = t.name.Substring (0, t.name.IndexOf ("-"));
					for (int j = 0; j < possiblePairings.Length; j++) {
						if (s == possiblePairings [j]) {
							allowedDialogues.Add (t.name);
						}
					}
				}

				//If there are any possible, load a random group of dialogue text files.
				if (allowedDialogues.Count > 0) {
					// The integer Random.Range excludes its upper bound, so the index is always a
					// valid list position.
					int index = Mathf.RoundToInt (UnityEngine.Random.Range (0, allowedDialogues.Count));
					string lineOfDialogue;
					Line lineToAdd = new Line ();
					TextAsset currentText = (TextAsset)Resources.Load ("Dialogue/" + allowedDialogues [index]);
					StreamReader sr = new StreamReader (new MemoryStream(currentText.bytes));
					//Loads Row by Row, and adds it to a queue to load them up in order.
					while ((lineOfDialogue = sr.ReadLine ()) != null) {
						// Empty lines carry no speaker and are skipped.
						if (lineOfDialogue.Length == 0) {
							continue;
						}
						// The first character of each line is a single-digit speaker id; the rest
						// is the text.
						lineToAdd.character = int.Parse (lineOfDialogue [0].ToString ());
						// TrimStart strips every leading copy of that digit, so text that begins
						// with the same digit loses it too.
						lineOfDialogue = lineOfDialogue.TrimStart(new char[]{lineOfDialogue[0]});
						lineToAdd.line = lineOfDialogue;
						Conversation.Enqueue (lineToAdd);
					}
					//Closes file stream, as data is in data structures now.
					sr.Close ();
				}

				//Creates conversation, in this case, no characters talk (fewer than 2)
				if (Conversation.Count > 0) {
					dialogueScreen.SetActive (true);
					abutton.SetActive (true);
					Line nextLine = (Line)Conversation.Dequeue ();
					dialogueBoxes [0].text = string.Empty;
					textToType = nextLine.line;
					lettersTyped = 0;
					isTyping = true;
					blip = dialogueBlips[nextLine.character];
					imageBoxes [0].sprite = Portraits [nextLine.character];
				} else {
					endDialogue ();
				}
			} else {
				endDialogue();
			}
		}
		else if(Application.loadedLevelName == "CampfireTutorial")
		{
			dialogueScreen.SetActive (true);
			abutton.SetActive (true);
			dialogueBoxes [0].text = string.Empty;
			textToType = "Hey, mind if I join you? I too have answered Odin's call.";
			lettersTyped = 0;
			isTyping = true;
			blip = dialogueBlips[4];
			imageBoxes[0].sprite = Portraits[4];
			// The tutorial campfire always introduces and unlocks character 4.
			GameStatsManager.SetCharacterState(4, true);
		}
	}

	/// <summary>
	/// Controls text input, and if the program is currently typing letters.
	/// </summary>
	void Update()
	{
		//Used for changing the type of lettering while there is text being typed.
		if (!isTyping) {
			//Disables dialogue screen at end.
			if (Input.GetButtonDown ("Submit") && Conversation.Count == 0 && !ended) {
				endDialogue();
			//Changes the current dialogue and portrait to a new character.
			}else if (Input.GetButtonDown ("Submit") && Conversation.Count > 0) {
				
				Line nextLine = (Line)Conversation.Dequeue ();
				dialogueBoxes [0].text = string.Empty;
				textToType = nextLine.line;
				lettersTyped = 0;
				isTyping = true;
				blip = dialogueBlips[nextLine.character];
				imageBoxes [0].sprite = Portraits [nextLine.character];
			}
		} else {
			//Instantly shows current dialogue box on command.
			if (Input.GetButtonDown("Submit"))
			{
				// Skipping sets lettersTyped to the full length, so the typing step below does not
				// index past the end.
				dialogueBoxes [0].text = textToType;
				lettersTyped = textToType.Length;
			}

			//Types out letters one by one each frame based on the string.
			if (Time.time >= timeOfLastLetter + typeSpeed && !Input.GetButtonDown("Submit"))
			{
				dialogueBoxes [0].text += textToType [lettersTyped];
				if (string.Empty + textToType[lettersTyped] == " ")
				{
					// A space adds one back to the counter, so spaces never count toward the next
					// blip.
					blipCounter +=1;
				}
				lettersTyped+=1;
				timeOfLastLetter = Time.time;
				blipCounter-=1;
				//Creates an audio sound effect while a letter animates.
				if (blipCounter <= 0)
				{
					SoundManager.PlaySound(blip);
					blipCounter = dialogue.BLIP_FREQUENCY;
				}
			}
			//End the line at the last letter
			if (lettersTyped >= textToType.Length)
			{
				isTyping = false;
				SoundManager.PitchShiftSound(blip, 0.3f, 0.3f);
			}
		}
	}

	/// <summary>
	/// Handles closing the dialogue and sending the boolean to campfire object.
	/// </summary>
	void endDialogue()
	{
		ended = true;
		dialogueScreen.SetActive (false);
		abutton.SetActive (false);
		campfireScene.finishDialogue ();
	}

	/// <summary>
	/// Used to sort the characters in ascending order based on int value.
	/// </summary>
	/// <param name="indexX">The first index.</param>
	/// <param name="indexY">The index being compared.</param>
	void compareIndexes(int indexX, int indexY)
	{
		if (characters [indexX] > characters [indexY]) {
			int temp = characters[indexX];
			characters[indexX] = characters[indexY];
			characters[indexY] = temp;
		}
	}

	/// <summary>
	/// Arranges possible sub-strings based on what characters are left alive in the original string.
	/// </summary>
	/// <returns>The allowed.</returns>
	/// <param name="charactersAlive">Characters alive.</param>
	string[] getAllowed(string charactersAlive)
	{
		if (charactersAlive.Length == 2) {
			string[] list = new string[1];
			list[0] = charactersAlive;
			return list;
		} else if (charactersAlive.Length == 3) {
			// With three survivors any of the three pairs or the full trio can hold a
			// conversation; file names must use the ascending id order built above.
			string[] list = new string[4];
			list[0] = charactersAlive;
			list[1] = ""+ charactersAlive[0] + charactersAlive[1];
			list[2] = ""+ charactersAlive[1] + charactersAlive[2];
			list[3] = ""+ charactersAlive[0] + charactersAlive[2];
			return list;
		} else {
			string[] list = new string[1];
			// With fewer than 2 survivors this gives one empty key, and Start returns before using
			// it.
			list[0] = "";
			return list;
		}
	}
}
