/*
 * Runs the overworld map. Start fills the party portraits, records each member's maximum health,
 * and gives each level node a cleared, current or locked animator based on overall progress.
 * nodeHover updates the level label, camera target, glow and portal for a hovered level index, and
 * LevelLoad starts a level when progress allows. Level indices follow Levels: indices 0 and 1 have
 * no node, and index n uses nodes[n - 2].
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

public class Overworld : MonoBehaviour
{

    /*
     * DO NOT ADD ANYTHING TO THIS LIST.
     * 
     * THINGS MAY START ERRORING WITH FINDING THE CURRENT LEVEL
     */
    public static int MAX_LEVEL_CAP = 12;

    public static string[] Levels = { "Longhall", "Tutorial", "Midgard1", "Midgard2", "Midgard3", "Midgard4", "Jormungandr", "Jotunheim1", "Jotunheim2", "Jotunheim3", "Jotunheim4", "Thyrmr"};
    public static int[] TeleLevels = {2,4,6,7,9,11};

    public AudioClip overworldBGM;

    public GameObject Tutorial;

    public Image[] Portraits;
    public Sprite[] Sprites;
    public Image[] Animations;
    public int[] Indexes;
    public Text levelBox;

    public Image portal;

    public int totalLevels = 10;
    public int selectedLevel = 1;

    public Button[] nodes;
    public Button[] prefabs;
    public RuntimeAnimatorController[] controllers;
    public Image selectedGlow;

    // Use this for initialization
    void Start()
    {
        Sprites = GameStatsManager.GetPortraits();

        CharacterClass[] party = GameStatsManager.getParty();
        int[] HP = new int[3];

        Indexes = GameStatsManager.getPartyIndex();
        for (int i = 0; i < Portraits.Length; i++)
        {
            Portraits[i].sprite = Sprites[Indexes[i]];
            // HP has three slots, so Portraits must hold at most three images.
            HP[i] = party[i].GetMaxHealth();
        }
        GameStatsManager.SetHP(HP);
        
        // i is a level index. With overall progress 3, nodes 0 to 2 get controllers[0], node 3
        // gets controllers[1], and the remaining nodes get controllers[2] with their Button
        // disabled.
        for(int i = 2; i <= nodes.Length+1; i++){
            if (i < GameStatsManager.getOverallProgress() + 2)
            {
                nodes[i-2].animator.runtimeAnimatorController = controllers[0];
            }
            else if (i == GameStatsManager.getOverallProgress() + 2)
            {
                nodes[i - 2].animator.runtimeAnimatorController = controllers[1];
            }
            else{
                nodes[i - 2].animator.runtimeAnimatorController = controllers[2];
                nodes[i - 2].enabled = false;
            }
        }

        if (GameStatsManager.current.tutorialOverworld){
            Tutorial.SetActive(true);
            GameStatsManager.current.tutorialOverworld = false;
        }else{
            Tutorial.SetActive(false);
        }

    }

    // Finding the next level from spot depending on last button pressed.
    public void nodeHover(int index)
    {
        char[] remove = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
        // Trim strips digits only from both ends, and then the first digit found is added back
        // after a space. "Midgard1" shows as "Midgard 1", while "Jormungandr" stays unchanged.
        string s = Levels[index].Trim(remove);
        if (Levels[index].IndexOfAny(remove) != -1){
            s += " " + Levels[index][Levels[index].IndexOfAny(remove)];
        }
        levelBox.text = s;
        if(index>1){
            OverworldCamera.SetTarget(nodes[index-2].transform.position);

            selectedGlow.gameObject.SetActive(true);
            selectedGlow.transform.position = nodes[index - 2].transform.position;
        }
        else{
            selectedGlow.gameObject.SetActive(false);
        }

        // Levels listed in TeleLevels show the portal and a full-size glow, and all other levels
        // get a half-size glow.
        if(TeleLevels.Contains(index)){
            portal.gameObject.SetActive(true);
            selectedGlow.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else{
            portal.gameObject.SetActive(false);
            selectedGlow.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
    }
    public static void LevelLoad(int index){
        // A level can be loaded up to the current node. With progress 3, indices 2 to 5 pass, and
        // an index of 12 or more never does.
        if(index - 2 < GameStatsManager.getOverallProgress()+1 && index < MAX_LEVEL_CAP){
            PartyManager.init();
            GameStatsManager.SetLevelProgress(index - 2);
            MyAnalytics.SendParty(index);
            Application.LoadLevel(Levels[index]);
        }
    }
    /// <summary>
    /// Gives the static loader an instance entry point, for callers that bind only to instance
    /// methods.
    /// </summary>
    public void LevelLoadWrap(int index){
        LevelLoad(index);
    }
}
