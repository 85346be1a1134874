/*
 * Reads buttons and the horizontal axis each frame and forwards them to the character currently
 * selected in PartyManager. While the static blocked flag is set, every action, including
 * switching characters, is skipped, but input is still read and the camera still updates.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
	
	
	#region Input Variables
	private float Input_Move;
	private bool Input_StartJump;
	private bool Input_StopJump;
	private bool Input_Attack;	
	private bool Input_Pause;
	private bool Input_NextChar;
	private bool Input_PrevChar;
	private bool Input_Special;
	private bool Input_EndSpecial;
	public static bool blocked;
	#endregion







	void Start(){
		
	}
	
	
	void Update () {
	
		// Input is sampled before the blocked check, so presses made while blocked are dropped,
		// not queued.
		UpdateInput();
		//If the player is not blocked
		if(!blocked)
		{


			//If the player pressed start jump
			if(Input_StartJump)
				PartyManager.GetCurrentChar().StartJump();
			

			if(Input_StopJump)
				PartyManager.GetCurrentChar().EndJump();
			if(Input_Attack)
				PartyManager.GetCurrentChar().Attack();
			
			// Sent on every unblocked frame, including a zero axis value.
			PartyManager.GetCurrentChar().Move(Input_Move);
			
			if(Input_NextChar)
				PartyManager.CycleNextChar();
			if(Input_PrevChar)
				PartyManager.CyclePrevChar();

			if(Input_Special)
				PartyManager.GetCurrentChar().Special();
            if(Input_EndSpecial)
                PartyManager.GetCurrentChar().EndSpecial();
		}
		CameraControl.UpdatePosition();




	
	}
	
	void UpdateInput(){
		Input_Move = Input.GetAxis("Horizontal");
		Input_NextChar = Input.GetButtonDown("NextChar");
		Input_PrevChar = Input.GetButtonDown("PrevChar");
		Input_StartJump = Input.GetButtonDown("Jump");
		Input_StopJump = Input.GetButtonUp("Jump");
		Input_Attack = Input.GetButtonDown("Attack");
		Input_Special = Input.GetButtonDown("Special");
        Input_EndSpecial = Input.GetButtonUp("Special");
	}
	

}
