/*
 * Abstract base for attacks: subclasses implement Attack, and OnCooldown stays true until cooldown
 * seconds pass after time.
 */
using UnityEngine;

public abstract class AttackClass : MonoBehaviour {

	public float cooldown = 2f;
	protected float time;

	protected bool attacking;
	public bool isAttacking {get {return attacking;} }
	public bool OnCooldown {get { return (Time.time - time < cooldown); } }

	#region Attack

	public abstract bool Attack();

	public virtual void EndAttack() {}

	#endregion
}
