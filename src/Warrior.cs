/*
 * Adds a dash special. For dashDuration seconds after use, movement is overridden to push at
 * dashSpeed, and direction stays locked until 0.25 seconds after the dash ends; knockback cuts a
 * dash short.
 */
using UnityEngine;

public class Warrior : CharacterClass{
	
	/// <summary>
	/// Starts far in the past so that Dashing is false at startup.
	/// </summary>
	private float dashTime = -100f;
	public float dashDuration = .25f;
	private float dashDirection = 1;
	public float dashSpeed = 50;
	
	private bool Dashing{
		get{ return (Time.time - dashTime) <= dashDuration; }
	}
	
	private bool OnCooldown{
		get{ return (Time.time - dashTime) < cooldownDuration; }
	}
	
	public override float GetCooldown(){
		// Example: with a cooldown of 2 and 0.5 seconds elapsed, this returns 0.75; it reaches 0
		// when the cooldown ends.
		return 1 - Mathf.Clamp01((Time.time - dashTime) / cooldownDuration);
	}
	
	public override bool Special(){
		if(!Blocked() && !OnCooldown){
			dashTime = Time.time;
			dashDirection = -move.Direction;
			move.isOverriding = true;
			move.lockDirection = true;
			move.EndJump(false);
			anim.Play("Special");
			return true;
		}
		return false;
	}
	
	public override bool Blocked (){
		return (base.Blocked() || Dashing);
	}
	
	public override void Update (){
		base.Update ();
		if(Dashing){
			move.OverrideMove (Vector2.right * dashSpeed * dashDirection);
		}
		else{
			move.isOverriding = false;
			
			if(move.lockDirection && Time.time - dashTime >= dashDuration + 0.25f){
				move.lockDirection = false;
			}
		}
	}
	
	// decrease the dash duration when knocked so it can be interrupted
	public override void KnockBack (float direction, float scale){
		// Moving dashTime back by dashDuration ends any dash at once and also shortens the
		// remaining cooldown by the same amount.
		dashTime -= dashDuration;
		move.isOverriding = false;
		if(move.lockDirection && Time.time - dashTime >= dashDuration + 0.25f){
			move.lockDirection = false;
		}
		base.KnockBack (direction, scale);
	}
}
