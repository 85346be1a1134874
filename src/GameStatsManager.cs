/*
 * Holds game-wide state that persists across scene loads behind one static instance, current. That
 * state covers banked gold and tiles, level progress, the chosen party and its health, unlocked
 * characters, wordsmith and blacksmith progress, per-character effects and stacked upgrade
 * bonuses. Every static accessor goes through current, so the object must have awoken before any
 * accessor is called. Array getters return the stored arrays themselves, and setters keep the
 * caller's array, so edits on either side change the saved state. upgradeSave and upgradeLoad
 * convert the bonuses to and from a fixed-order float array.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStatsManager : MonoBehaviour {
    /// <summary>
    /// Size of playerEffects, which is indexed by character index rather than by party slot.
    /// </summary>
    public const int NUMBER_OF_CHARACTERS = 6;
    public CharacterClass[] characters;
    public Sprite[] Portraits; 
    public static GameStatsManager current;
    private List<PlayerEffect>[] playerEffects;
    /// <summary>
    /// Indices into characters for the three party slots; getParty and getEffects read exactly the
    /// first three entries.
    /// </summary>
    private int[] party = { 0, 1, 2 };
    public bool tutorialOverworld = true;
    public bool tutorialShop = false;
    public bool tutorialLonghall = false;

    public int[] wordsmithTotals = { 6, 5, 5, 4, 3, 7 };

    public static int BLACKSMITHTYPES = 2;
    public static int BLACKSMITHLENGTH = 10;
    private int[,] blacksmithProgress;

    public bool tutorialWordsmithWord = false;
    public bool tutorialWordsmithEquip = false;

    public static int WORDNUMBER = 6;
    private int[] wordsmithProgress;
    private float flatAllDamageBonus = 0;
    private float flatSlashDamageBonus = 0;
    private float flatCrushDamageBonus = 0;
    private float flatPierceDamageBonus = 0;
    private float flatAllDRBonus = 0;
    private float flatHeavyDRBonus = 0;
    private float flatMediumDRBonus = 0;
    private float flatLightDRBonus = 0;
    private float flatHealthBonus = 0;
    private float percentageAllDamageBonus = 0;
    private float percentageMetalBonus = 0;
    private float percentageWoodBonus = 0;
    /// <summary>
    /// Health of the three party slots, all zero until SetHP or a direct edit through GetHP changes
    /// it.
    /// </summary>
    private int[] health = new int[3];
    private bool[] charactersUnlocked;
    public UnlockPanel unlockCharacterPanel;
    private bool screenShake = true;

    /// <summary>
    /// Level reached in the current run; OverallProgress is the highest level ever reached.
    /// </summary>
    private int LevelProgress;

    private int OverallProgress;

    private int gold;
    private int tiles;

    public enum percentBonuses
    {
        all,
        metal,
        wood,
        movement
    }

    public enum flatDamageBonuses
    {
        all,
        slash,
        crush,
        pierce
    }

    public enum flatDefenseBonuses
    {
        allDR,
        heavyDR,
        mediumDR,
        lightDR
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // The first instance becomes current and calls Start itself, so its arrays exist as soon
        // as Awake returns. Any later instance destroys itself.
        if (current == null)
        {
            current = this;
            Start();
        }
        else
        {
            DestroyImmediate(gameObject);
            Debug.LogWarning("Attempted to instantiate a second GameStatsManager");
        }
        
        // One empty effect list for each character index, 0 to 5.
        playerEffects = new List<PlayerEffect>[NUMBER_OF_CHARACTERS];
        for (int i = 0; i < NUMBER_OF_CHARACTERS; i++)
        {
            playerEffects[i] = new List<PlayerEffect>();
        }
        
    }

    void Start()
    {
        // Only character 0 starts unlocked.
        current.charactersUnlocked = new bool[characters.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            if(i == 0)
            {
                current.charactersUnlocked[i] = true;
            }
            else
            {
                current.charactersUnlocked[i] = false;
            }
        }

        wordsmithProgress = new int[WORDNUMBER];
        for (int i = 0; i < WORDNUMBER; i++)
        {
            wordsmithProgress[i] = 0;
        }

        // Blacksmith progress is a BLACKSMITHTYPES by BLACKSMITHLENGTH grid, 2 by 10, starting at
        // all zeros.
        current.blacksmithProgress = new int[BLACKSMITHTYPES, BLACKSMITHLENGTH];
        for (int i = 0; i < BLACKSMITHTYPES; i++)
        {
            for (int j = 0; j < BLACKSMITHLENGTH; j++)
            {
                current.blacksmithProgress[i, j] = 0;
            }
            
        }
    }

    public static void addGold(int add)
    {
        current.gold += add;
    }

    public static void subtractGold(int subtract)
    {
        current.gold -= subtract;
    }

    public static int getGold()
    {
        return current.gold;
    }

    public static void addTiles(int add)
    {
        current.tiles += add;
    }

    public static void subtractTiles(int subtract)
    {
        current.tiles -= subtract;
    }

    public static int getTiles()
    {
        return current.tiles;
    }

    public static void setScreenShake(bool _screenShake)
    {
        current.screenShake = _screenShake;
    }

    public static bool getScreenShake()
    {
        return current.screenShake;
    }

    public static int getLevelProgress()
    {
        return current.LevelProgress;
    }

    public static int getOverallProgress()
    {
        return current.OverallProgress;
    }

    /// <summary>
    /// OverallProgress acts as a high-water mark. From level 4 with overall 6 this gives level 5
    /// and overall 6; from level 6 with overall 6 it gives 7 and 7.
    /// </summary>
    public static void passLevel()
    {
        current.LevelProgress++;
        if(current.OverallProgress < current.LevelProgress)
        {
            current.OverallProgress = current.LevelProgress;
        }
    }

    /// <summary>
    /// Changes only the position in the current run; OverallProgress is left untouched.
    /// </summary>
    public static void SetLevelProgress(int progress)
    {
        current.LevelProgress = progress;
    }

    public static void LoadProgress(int levelsCompleted)
    {
        current.OverallProgress = levelsCompleted;
    }

    public static CharacterClass getCharacter(int index)
    {
        if (index >= 0 && index < current.characters.Length)
            return current.characters[index];
        // An out-of-range index logs an error and returns null, so callers must handle null.
        Debug.LogError("Character index out of range");
        return null;
    }

    public static void setParty(int[] newParty)
    {
        // getParty and getEffects later index the first three entries of this array into
        // characters and playerEffects.
        current.party = newParty;
    }

    public static CharacterClass[] getParty()
    {
        // Builds a new array on each call, but its entries are the shared references held in
        // characters.
        CharacterClass[] characterList = { current.characters[current.party[0]], current.characters[current.party[1]], current.characters[current.party[2]] };
        return characterList;
    }

    public static List<PlayerEffect>[] getEffects()
    {
        // The lists are the stored ones, so adding to or removing from a returned list changes
        // that character's effects.
        List<PlayerEffect>[] partyEffects = { current.playerEffects[current.party[0]], current.playerEffects[current.party[1]], current.playerEffects[current.party[2]]};
        return partyEffects;
    }

    public static List<PlayerEffect>[] getAllEffects()
    {
        return current.playerEffects;
    }

    public static bool AddEffect(int i, WordsmithBuff.BuffType type)
    {
        // Duplicates are allowed, so the same buff type can be added more than once; the result is
        // always true.
        current.playerEffects[i].Add(WordsmithBuff.GetBuff(type));
        return true;
    }

    public static bool RemoveEffect(int i, WordsmithBuff.BuffType type)
    {
        // Removes only the first WordsmithBuff of the given type. Returning right after Remove
        // stops the foreach before it moves on over a changed list, which would throw.
        foreach (PlayerEffect eff in current.playerEffects[i])
        {
            if (eff is WordsmithBuff && (eff as WordsmithBuff).GetBuffType().Equals(type))
            {
                current.playerEffects[i].Remove(eff);
                return true;
            }
        }

        return false;
    }

    public static void RemoveAllFromCharacter(int character)
    {
        current.playerEffects[character].Clear();
    }

    public static int[] getWordProgress()
    {
        return current.wordsmithProgress;
    }

    public static void setWordProgress(int[] progress)
    {
        current.wordsmithProgress = progress;
    }

    public static int[] getWordTotals()
    {
        return current.wordsmithTotals;
    }

    public static int[] getPartyIndex()
    {
        return current.party;
    }

    public static void AddFlatDamage(flatDamageBonuses type, float value)
    {
        // Bonuses accumulate, and a negative value takes some back. An unmatched value logs an
        // error and changes nothing.
        switch (type)
        {
            case flatDamageBonuses.all:
                current.flatAllDamageBonus += value;
                break;
            case flatDamageBonuses.slash:
                current.flatSlashDamageBonus += value;
                break;
            case flatDamageBonuses.crush:
                current.flatCrushDamageBonus += value;
                break;
            case flatDamageBonuses.pierce:
                current.flatPierceDamageBonus += value;
                break;

            default:
                Debug.LogError("Coding error, \"type\" switch statement fail");
                break;
        }
    }

    public static void AddFlatDefense(flatDefenseBonuses type, float value)
    {
        switch (type)
        {
            case flatDefenseBonuses.allDR:
                current.flatAllDRBonus += value;
                break;
            case flatDefenseBonuses.lightDR:
                current.flatLightDRBonus += value;
                break;
            case flatDefenseBonuses.mediumDR:
                current.flatMediumDRBonus += value;
                break;
            case flatDefenseBonuses.heavyDR:
                current.flatHeavyDRBonus += value;
                break;
            default:
                Debug.LogError("Coding error, \"type\" switch statement fail");
                break;
        }
    }

    public static void AddHealthBonus(float value)
    {
        current.flatHealthBonus += value;
    }

    public static float getFlatDamage(flatDamageBonuses type)
    {
        switch (type)
        {
            case flatDamageBonuses.all:
                return current.flatAllDamageBonus;
            case flatDamageBonuses.slash:
                return current.flatSlashDamageBonus;
            case flatDamageBonuses.crush:
                return current.flatCrushDamageBonus;
            case flatDamageBonuses.pierce:
                return current.flatPierceDamageBonus;
            
            default:
                Debug.LogError("Coding error, \"type\" switch statement fail");
                return 0;
        }
    }

    public static float GetHealthBonus()
    {
        return current.flatHealthBonus;
    }

    public static float getFlatDefense(flatDefenseBonuses type)
    {
        switch (type)
        {
            case flatDefenseBonuses.allDR:
                return current.flatAllDRBonus;
            case flatDefenseBonuses.lightDR:
                return current.flatLightDRBonus;
            case flatDefenseBonuses.mediumDR:
                return current.flatMediumDRBonus;
            case flatDefenseBonuses.heavyDR:
                return current.flatHeavyDRBonus;
            default:
                Debug.LogError("Coding error, \"type\" switch statement fail");
                return 0;
        }
    }

    /// <summary>
    /// percentBonuses.movement has no stored field, so it falls to default: here it is logged and
    /// ignored, and getPercentage logs it and returns 0.
    /// </summary>
    public static void AddPercentage(percentBonuses type, float value)
    {
        switch (type)
        {
            case percentBonuses.all:
                current.percentageAllDamageBonus += value;
                break;
            case percentBonuses.metal:
                current.percentageMetalBonus += value;
                break;
            case percentBonuses.wood:
                current.percentageWoodBonus += value;
                break;
            default:
                Debug.LogError("Coding error, switch statement fail");
                break;
        }
    }

    public static float getPercentage(percentBonuses type)
    {
        switch (type)
        {
            case percentBonuses.all:
                return current.percentageAllDamageBonus;
            case percentBonuses.metal:
                return current.percentageMetalBonus;
            case percentBonuses.wood:
                return current.percentageWoodBonus;
            default:
                Debug.LogError("Coding error, switch statement fail");
                return 0;
        }
    }

    /// <summary>
    /// The order is fixed: indices 0–3 hold flat all, slash, crush and pierce damage; 4 holds
    /// health; 5–8 hold all, heavy, medium and light DR; 9–11 hold percent all, metal and wood.
    /// upgradeLoad reads the same indices, so the two must change together.
    /// </summary>
    public static float[] upgradeSave()
    {
        float[] save = {current.flatAllDamageBonus, current.flatSlashDamageBonus, current.flatCrushDamageBonus, current.flatPierceDamageBonus, current.flatHealthBonus,
                         current.flatAllDRBonus, current.flatHeavyDRBonus, current.flatMediumDRBonus, current.flatLightDRBonus,
                         current.percentageAllDamageBonus, current.percentageMetalBonus, current.percentageWoodBonus };

        return save;
    }

    public static void upgradeLoad(float[] load)
    {
        // load needs at least 12 entries, or indexing throws.
        current.flatAllDamageBonus = load[0];
        current.flatSlashDamageBonus = load[1];
        current.flatCrushDamageBonus = load[2];
        current.flatPierceDamageBonus = load[3];
        current.flatHealthBonus = load[4];
        current.flatAllDRBonus = load[5];
        current.flatHeavyDRBonus = load[6];
        current.flatMediumDRBonus = load[7];
        current.flatLightDRBonus = load[8];
        current.percentageAllDamageBonus = load[9];
        current.percentageMetalBonus = load[10];
        current.percentageWoodBonus = load[11];
    }

    public static int[,] GetShopProgress()
    {
        return current.blacksmithProgress;
    }

    public static void SetShopProgress(int[,] progress)
    {
        current.blacksmithProgress = progress;
    }

    public static int[] GetHP()
    {
        return current.health;
    }

    public static void SetHP(int[] hp)
    {
        current.health = hp;
    }

    public static void SetCharacterState(int index, bool state)
    {
        current.charactersUnlocked[index] = state;

        // On any scene except Title, the unlock panel is spawned when one is assigned, whether
        // state unlocks or locks the character.
        if (Application.loadedLevelName != "Title" && current.unlockCharacterPanel)
        {
                Instantiate(current.unlockCharacterPanel);
        }
    }


    public static bool[] GetCharactersUnlocked()
    {
        return current.charactersUnlocked;
    }

    public static Sprite[] GetPortraits()
    {
        return current.Portraits;
    }

    public static void Destroy()
    {
        // With a GameObject argument, this call resolves to Object.Destroy rather than to this
        // parameterless method.
        Destroy(current.gameObject);
    }

    /// <summary>
    /// Static rather than per-instance, so the count survives destruction of the manager object.
    /// </summary>
    private static int enemiesKilled = 0;
    public static int GetEnemiesKilled()
    {
        return enemiesKilled;
    }
    public static void IncEnemiesKilled() 
    {
        enemiesKilled++;
    }

    public static void LoadEnemiesKilled(int killed) { enemiesKilled = killed; }
}
