/*
 * Watches the current character cross the end area. On crossing, it saves party health, blocks
 * input and camera, and walks the character right. After a countdown, it loads the next scene.
 */
using UnityEngine;

public class LevelEnd : MonoBehaviour
{
	public BoxCollider2D endArea;
	private bool levelEnded = false;
	float countdown = 5;

	void Update()
	{
		Vector3 playerPos = PartyManager.GetCurrentChar().transform.position;

		if(playerPos.x >= endArea.transform.position.x)
		{
			// This block runs once, on the first frame past the end area. Later frames only walk
			// and count down.
			if(!levelEnded)//Store Player hp in beginning of this if
			{
				//foreach player in party
				CharacterClass[] party = PartyManager.GetParty();
				int[] healths = new int[3];
				for(int i = 0; i < party.Length; i++)
				{
					healths[i] = party[i].GetHealth();
				}

				GameStatsManager.SetHP(healths);

				InputManager.blocked = true;
				GameObject xfer = Instantiate(Resources.Load("GoldXFer", typeof(GameObject))) as GameObject;
				xfer.transform.position = new Vector3(CameraControl.GetCameraPosition().position.x, CameraControl.GetCameraPosition().position.y, -6);
				CameraControl.SetTarget(xfer.transform);
				CameraControl.blocked = true;
				levelEnded = true;
			}

			// The character is moved right every frame until the scene loads.
			PartyManager.GetCurrentChar().Move (1);
			countdown -= Time.deltaTime;

			// Submit skips the rest of the countdown.
			if(Input.GetButtonDown("Submit"))
			{
				countdown = 0;
			}

			if(countdown <= 0)
			{
				// Input and camera are unblocked before the scene change, so the next scene does
				// not start with them blocked.
				InputManager.blocked = false;
				CameraControl.blocked = false;

				MyAnalytics.SendEndLevel();

				// Tutorial goes to CampfireTutorial without passing a level. Level progress below
				// 5 goes to Campfire, and anything else goes to CampfireIce.
				if(Application.loadedLevelName == "Tutorial")
				{
					Application.LoadLevel("CampfireTutorial");
				}
				else if(GameStatsManager.getLevelProgress() < 5)
				{
					GameStatsManager.passLevel();
					Application.LoadLevel("Campfire");
				}
				else
				{
					GameStatsManager.passLevel();
					Application.LoadLevel("CampfireIce");
				}
			}
		}
	}
}
