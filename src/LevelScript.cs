using UnityEngine;
using UnityEngine.UI;

public class LevelScript : MonoBehaviour {

	const int LEVELS_PER_BIOME = 5;
	public Text Biome;
	public Text Level;
	public GameObject LevelScreen;
    public Image[] nodes;

    public Sprite visited;
    public Sprite locked;
    public Sprite current;

    public Text hintBox;

    public string[] GameHints;

    string[] Biomes = new string[]{ "Midgard", "Jotunheim", "Third Biome" };

	float counter = 0f;
	// Use this for initialization
	void Start () {
		
		int progress = GameStatsManager.getLevelProgress ();

		// Integer progress divided by five picks the biome; progress 7 gives index 1 and "Floor
		// 3".
		Biome.text = Biomes [Mathf.FloorToInt (progress / ((float)LEVELS_PER_BIOME))];
		Level.text = ("Floor " + (progress % LEVELS_PER_BIOME + 1));

        for (int i = 0; i < LEVELS_PER_BIOME; i++)
        {
            // Nodes before the current floor show as visited, the current one as current, later
            // ones locked.
            if (GameStatsManager.getLevelProgress() % LEVELS_PER_BIOME > i)
            {
                nodes[i].sprite = visited;
            }
            else if (GameStatsManager.getLevelProgress() % LEVELS_PER_BIOME == i)
            {
                nodes[i].sprite = current;
            }
            else
            {
                nodes[i].sprite = locked;
            }
        }

        LevelScreen.SetActive (true);
        // Random.Range with two ints excludes the top value, so the index stays within GameHints.
        hintBox.text = (GameHints[Mathf.RoundToInt(Random.Range(0, GameHints.Length))]);

		InputManager.blocked = true;

	}
	
	// Update is called once per frame
	void Update () {

		counter += Time.deltaTime;
		// The intro screen stays up and input stays blocked for the first four seconds; then the
		// intro ends once, so later blocks (pause, boss intros, level end) are left alone.
		if (counter > 4f) {
			LevelScreen.SetActive (false);
			InputManager.blocked = false;
			enabled = false;
		}
	}
}
