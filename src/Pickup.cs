//Purpose: this is the component that is attatched to all the pickups to make them function. 
//Configuration: this must be attatch to any prefab that needs to function as a pickup.
//Omissions: it has no configuration post-build.

using UnityEngine;

public class Pickup : MonoBehaviour
{
    private const float PITCH_RANGE = 0.25f; 
    public int valueGold = 10;
    public AudioClip getSound;
    public Movement move;
    public ItemType type;
    public PickUpText text;
    private bool taken;

    /// <summary>
    /// Movement needs the BoxCollider2D on this object, or Init fails.
    /// </summary>
    void Awake()
    {
        move.Init(gameObject);
    }
    void Update()
    {
        // Zero input, so the pickup only falls under gravity and settles on ground.
        move.Move(0);
    }

    void OnDrawGizmos()
    {
        move.OnDrawGizmos();
    }

    void OnTriggerStay2D(Collider2D other)
    {
        //checks if the player collides 
        CharacterClass characterClass = other.GetComponent<CharacterClass>();
        if (characterClass && !taken)
        {
            taken = true;
            
            // Text is spawned before the type checks; a type not handled leaves it with prefab
            // defaults.
            PickUpText newText = Instantiate(text, transform.position, new Quaternion()) as PickUpText;

            //change the value of the player's inventory 
            if (type == ItemType.Gold)
            { 
                PartyManager.AddGold(valueGold);
                newText.Init(type, valueGold);
            }
            if (type == ItemType.Food)
            {
                PartyManager.AddFood();
                newText.Init(type);
            }
            if (type == ItemType.Rune)
            {
                PartyManager.AddTiles();
                newText.Init(type);
            }

            SoundManager.PitchShiftSound(getSound, 0, PITCH_RANGE);
            
            // Destruction waits until the end of the frame; taken keeps another trigger stay in the
            // same frame from awarding twice.
            Destroy(gameObject);//prepare it for clean deletion next frame
        }
    }
}
