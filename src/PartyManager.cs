/*
 * Keeps the party of up to three characters, the active index and the gold, food and tile counts
 * in one persistent instance reached through the static current field, so other code calls static
 * methods without holding a reference. Character switching runs in two steps: CycleNextChar,
 * CyclePrevChar or Die choose a target into nextCharIndex, and CompleteSwap later makes it active.
 * Start pulls unlocked characters, party prefabs and saved health from GameStatsManager.
 */
using UnityEngine;

public class PartyManager : MonoBehaviour
{
    private const int PARTY_SIZE = 3; //max party of 3

    [SerializeField]
    private CharacterClass[] party; //references to the current characters
    public CharacterClass[] partyPrefabs;

    private int characterIndex;
    /// <summary>
    /// Pending target written by cycling or Die and read only by CompleteSwap; -1 means no living
    /// target.
    /// </summary>
    private int nextCharIndex; //for swap

    private int gold;
    private int tiles;
    private int food;

    private bool[] unlockedChar;

    public static PartyManager current;

    void Awake()
    {
        // Made persistent even when it is a duplicate, and duplicates are not destroyed.
        DontDestroyOnLoad(gameObject);
        
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogWarning("Attempted to instantiate a second PartyManager");
        }

    }


    void Start()
    {
        // Writes into current, while health goes to this instance's own party, which must hold at
        // least PARTY_SIZE entries when non-empty.
        current.unlockedChar = GameStatsManager.GetCharactersUnlocked();
        current.partyPrefabs = GameStatsManager.getParty();
        int[] healths = GameStatsManager.GetHP();        
        if (party.Length != 0)
        {
            for (int i = 0; i < PARTY_SIZE; i++)
            {
                party[i].SetHealth(healths[i]);                
            }
        }

    }

    public static void init ()
    {
        // Resets gold and food but leaves tiles and the party unchanged.
        current.gold = 0;
        current.food = 0;
        current.unlockedChar = GameStatsManager.GetCharactersUnlocked();
        
    }
    //basic methods
    public static CharacterClass GetCurrentChar()
    {
        return current.party[current.characterIndex];
    }

    public static Vector2 GetPlayerPosition()
    {
        return GetCurrentChar().transform.position;
    }

    public static int GetCurrentIndex()
    {
        return current.characterIndex;
    }

    public static void SetParty(CharacterClass[] _party)
    {
        current.party = _party;
    }

    public static CharacterClass[] GetPartyPrefabs()
    {
        return current.partyPrefabs;
    }

    public static CharacterClass[] GetParty()
    {
        return current.party;
    }

    //swaping methods
    private static int NextIndex(int index)
    {
        //wrap index
        if (index >= PARTY_SIZE) index = 0;

        //skip dead characters unless it is the current one
        while (current.party[index].IsDead && current.characterIndex != index)
        {
            // The walk stops at the current slot, which ends the search even when every other slot
            // is dead.
            index++;
            if (index >= PARTY_SIZE) index = 0;
        }

        // Locked slots are tested through the party-to-roster mapping from GameStatsManager.
        // Example: current 0, slot 1 dead, slot 2 locked: 1 skips to 2, 2 recurses to 3, which
        // wraps to 0, the current slot, so no swap happens.
        if (current.unlockedChar[GameStatsManager.getPartyIndex()[index]] || current.characterIndex == index) return index;

        return NextIndex(index + 1);


    }

    public static void CycleNextChar()
    {
        int nextIndex = NextIndex(current.characterIndex + 1); //plus one is next

        // SwapFrom runs only for a different slot, and nextCharIndex changes only when it accepts.
        if (nextIndex != current.characterIndex && GetCurrentChar().SwapFrom(current.party[nextIndex]))//order is important try first to fail
        {
            current.nextCharIndex = nextIndex;
        }

    }

    private static int PrevIndex(int index)
    {
        // Same search as NextIndex, walking backwards and wrapping below 0 to the last slot.
        if (index < 0) index = PARTY_SIZE - 1;

        while (current.party[index].IsDead && current.characterIndex != index)
        {
            index--;
            if (index < 0) index = PARTY_SIZE - 1;
        }

        if (current.unlockedChar[GameStatsManager.getPartyIndex()[index]] || current.characterIndex == index) return index;

        return PrevIndex(index - 1);
    }

    public static void CyclePrevChar()
    {
        int prevIndex = PrevIndex(current.characterIndex - 1);

        if (prevIndex != current.characterIndex && GetCurrentChar().SwapFrom(current.party[prevIndex]))
        {
            current.nextCharIndex = prevIndex;
        }
    }

    //if the current char died swap right away
    public static CharacterClass Die()
    {
        int nextIndex = NextIndex(current.characterIndex + 1);

        // Unlike cycling, there is no SwapFrom check; the living target is returned directly.
        if (nextIndex != current.characterIndex)
        {
            current.nextCharIndex = nextIndex;
            return current.party[nextIndex];
        }

        // CompleteSwap copies this -1 into characterIndex without checking it.
        current.nextCharIndex = -1;
        return null;
    }

    //Game State Management
    public static int GetGold()
    {
        return current.gold;
    }

    public static void AddGold(int newGold)
    {
        current.gold += newGold;
        // Gold stays within 0..99999; food and tiles have no bounds and can go negative.
        current.gold = Mathf.Clamp(current.gold, 0, 99999);
    }

    public static void SubtractGold(int subtract)
    {
        current.gold -= subtract;
        current.gold = Mathf.Clamp(current.gold, 0, 99999);
    }

    public static int GetFood()
    {
        return current.food;
    }

    public static void AddFood()
    {
        current.food++;
    }

    public static void SubtractFood(int loss)
    {
        current.food -= loss;
    }

    public static int GetTiles()
    {
        return current.tiles;
    }

    public static void AddTiles()
    {
        current.tiles++;
    }

    public static void SubtractTiles(int subtract)
    {
        current.tiles -= subtract;
    }


    //where swaping happens
    public static void CompleteSwap()
    {
        // Commits whatever the last cycle or Die chose; calling it twice reuses the same target.
        current.characterIndex = current.nextCharIndex;
    }

    public static void Destroy()
    {
        Destroy(current.gameObject);
    }

    public static void PartyDeath()
    {
        CameraControl.blocked = false;
        inGameHud.FadeOutOn();
        MyAnalytics.SendDeath();
    }

    public static void HealAll()
    {
        foreach (CharacterClass character in current.party)
        {
            // Heals every slot by 500, dead ones included.
            character.Heal(500);
        }

    }
}
