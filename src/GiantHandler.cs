/*
 * Runs the giant boss intro and outro by moving this object, which becomes the camera target. A
 * character entering the trigger starts the opening: input and camera control are blocked, the
 * target pans from the player up 200 units over one second while the player is walked to startPos,
 * and after that second giantBoss.Go is called each frame. EndOpening ends the pan, switches to
 * fight music, sets the boss's bounds and shows the health bar. Release starts the ending, which
 * pans back to the player over one second and then restores control, the calm music and the
 * camera.
 */
using UnityEngine;

public class GiantHandler : MonoBehaviour {

    public GiantBoss giantBoss;
    private bool started = false;
    private bool opening = false;
    private bool ending = false;

    public AudioClip calmBGM;
    public AudioClip fightBGM;

    public float startPos;
    private Vector3 cameraPos;
    private Vector3 startCam;
    private float time = 0;

    public GameObject end;

    public BossBar bossBar;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (!started && coll.gameObject.GetComponent<CharacterClass>())
        {
            Enter();
        }
    }

    public void Enter()
    {
        started = true;
        // The pan target is taken from this object's placed position before the object moves to
        // the player.
        cameraPos = transform.position + new Vector3(0, 200);
        // This object becomes the camera target and starts at the player, so the pan begins where
        // the camera already is.
        transform.position = PartyManager.GetCurrentChar().transform.position;
        CameraControl.SetTarget(transform);
        startCam = transform.position;
        opening = true;
        InputManager.blocked = true;
        CameraControl.blocked = true;
        giantBoss.Opening(this);
    }

    public void EndOpening()
    {
        opening = false;
        SoundManager.EndBGM();
        SoundManager.PlayBGM(fightBGM);
        // The boss's arena spans edgeTollerance on each side of where the pan ended.
        giantBoss.xMin = transform.position.x - giantBoss.edgeTollerance;
        giantBoss.xMax = transform.position.x + giantBoss.edgeTollerance;
        InputManager.blocked = false;
        gameObject.layer = LayerMask.NameToLayer("Terrain");
        bossBar.gameObject.SetActive(true);
        bossBar.Setup(giantBoss);
    }

    public void Start()
    {
        SoundManager.PlayBGM(calmBGM);
    }

    public void Update()
    {
        if (opening)
        {
            time += Time.deltaTime;
            // Lerp clamps its fraction at 1, so the pan covers its 200 units in one second; at
            // time 0.5 it is halfway.
            transform.position = Vector3.Lerp(startCam, cameraPos, time);
            if (PartyManager.GetCurrentChar().transform.position.x < startPos)
            {
                PartyManager.GetCurrentChar().Move(1);
            }
            else
            {
                PartyManager.GetCurrentChar().Move(0);
            }
            if (time > 1)
            {
                // Go is called on every opening frame after the first second, until EndOpening
                // clears opening.
                giantBoss.Go();
            }
        }
        else if (ending)
        {
            PartyManager.GetCurrentChar().Move(0);
            time += Time.deltaTime;
            // The target is the player's current position, so the pan back follows the player if
            // it moves.
            transform.position = Vector3.Lerp(cameraPos, PartyManager.GetCurrentChar().transform.position, time);
            if (time >= 1)
            {
                ending = false;
                CameraControl.blocked = false;
                Destroy(end);
                CameraControl.SetTarget(PartyManager.GetCurrentChar().transform);
                InputManager.blocked = false;
                SoundManager.EndBGM();
                SoundManager.PlayBGM(calmBGM);
            }
        }
    }

    public void Release()
    {
        // Resetting time restarts the one-second lerp for the ending pan.
        time = 0;
        ending = true;
        bossBar.gameObject.SetActive(false);
        InputManager.blocked = true;
        CameraControl.blocked = false;
        
    }
}
