/*
 * Scene setup that sets stored party health to each member's maximum, activates up to three
 * assigned objects, initializes the party and the camera target, and marks three character states
 * true. Each frame it passes the current character's position, raised 50 units, to shaders as the
 * global lightpos.
 */
using UnityEngine;

public class TestStuff : MonoBehaviour {
    public GameObject thing;
    public GameObject otherthing;
    public GameObject oneMoreThing;
    // Use this for initialization
    void Start () {
        CharacterClass[] chars = GameStatsManager.getParty();
        int[] hp = new int[3];
        // Expects getParty to return at least three members.
        for (int i = 0; i < 3; i++) {
           hp[i] = chars[i].GetMaxHealth();
        }
        GameStatsManager.SetHP(hp);
        // Unassigned fields are skipped.
        if (thing) {
            thing.SetActive(true);
        }
        if (otherthing) {
            otherthing.SetActive(true);
        }
        if (oneMoreThing) {
            oneMoreThing.SetActive(true);
        }
        // PartyManager.init runs before GetCurrentChar is used for the camera and the light
        // position.
        PartyManager.init();
        CameraControl.SetTarget(PartyManager.GetCurrentChar().transform);
        GameStatsManager.SetCharacterState(0,true);
        GameStatsManager.SetCharacterState(1,true);
        GameStatsManager.SetCharacterState(2,true);
    }
    void Update() {
        Shader.SetGlobalVector("lightpos",PartyManager.GetCurrentChar().transform.position + new Vector3(0,50f));
    }
}
