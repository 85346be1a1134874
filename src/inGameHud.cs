using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles UI for in game functionality.
/// </summary>
public class inGameHud : MonoBehaviour {
	public healthBar[] charHUD;

	private CharacterClass[] party;

	public Sprite[] cooldownIcons;

	private static bool fade;
	public Image fadePanel;
	private float alpha;

	public Sprite[] ListofPortraits;

	public Text goldText;
	public Text foodText;
	public Text runeText;

	//Will be used for positioning the HUD while swapping characters.
	private CharacterClass[] currentParty;
	private Vector3[] targetPositions;

	//Does character health, cooldowns, and loading/creating party variables.
	void Start () {
		fadePanel.gameObject.SetActive (false);
		ListofPortraits = GameStatsManager.GetPortraits ();
		currentParty = PartyManager.GetParty ();

		// Three HUD slots, so the party must hold at most three characters.
		targetPositions = new Vector3[3];
		int[] partyIndexes = GameStatsManager.getPartyIndex ();
		for (int i=0; i<currentParty.Length; i++) {

			charHUD[i].init(ListofPortraits[partyIndexes[i]],cooldownIcons[partyIndexes[i]],currentParty[i].damageType);
			targetPositions[i] = charHUD[i].transform.localPosition;
			charHUD[i].SetTargetPos(targetPositions[i]);
		}
	}

	//Initializes Health and Cooldown per frame
	void Update ()
	{
		for (int i = 0; i < currentParty.Length; i++) {
		//Moves the HP bars around to make new "primary" player easier to follow.
			if(i != PartyManager.GetCurrentIndex() && (i+1) % currentParty.Length == PartyManager.GetCurrentIndex())
			{
				charHUD[i].transform.SetAsFirstSibling();
				charHUD[i].SetTargetPos(targetPositions[2]);
				charHUD[(i+2) % (currentParty.Length)].SetTargetPos(targetPositions[1]);
				charHUD[PartyManager.GetCurrentIndex()].transform.SetAsLastSibling();
				charHUD[PartyManager.GetCurrentIndex()].SetTargetPos(targetPositions[0]);
			}

			//Lerps the HP bar to its current target.
			float healthFraction = ((float)currentParty[i].GetHealth() / (float)currentParty[i].GetMaxHealth());
			// setHP is only called when the health fraction changes.
			if (charHUD[i].getHP() != healthFraction) {
				charHUD[i].setHP(healthFraction);	
			}

			//Updates the cooldown bars to match the characters in-game.
			charHUD[i].getCooldownObject().setCooldown(currentParty[i].GetCooldown());
			
		}

		//Updates Text on screen to match real values.
		goldText.text = PartyManager.GetGold ().ToString ();
		foodText.text = PartyManager.GetFood ().ToString ();
		runeText.text = PartyManager.GetTiles ().ToString ();

		//Darkens the screen at the loss of the game and returns to the summary scene.
		if (fade) {
			fadePanel.gameObject.SetActive (true);
			fadePanel.canvasRenderer.SetAlpha (alpha);
			// Rises 0.01 per frame, so the fade takes about 100 frames whatever the frame rate.
			alpha += 0.01f;

			if (alpha >= 1) {
				InputManager.blocked = false;
				BoxCollider2D collider = PartyManager.GetCurrentChar().GetComponent<BoxCollider2D>();
				// Toggles the collider back, undoing the toggle made in FadeOutOn.
				collider.enabled = !collider.enabled;
				Application.LoadLevel ("GameOver");
			}
		}
	}

	/// <summary>
	/// Enables the fade settings.
	/// </summary>
	public static void FadeOutOn()
	{
		// The guard makes the collider toggle and input block happen once per fade.
		if (!fade) {
			BoxCollider2D collider = PartyManager.GetCurrentChar().GetComponent<BoxCollider2D>();
			collider.enabled = !collider.enabled;
			InputManager.blocked = true;
			fade = true;
		}
	}

	/// <summary>
	/// Disables the fade settings.
	/// </summary>
	public static void fadeOutOff()
	{
		fade = false;
	}
}
