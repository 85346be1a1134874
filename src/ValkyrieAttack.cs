/*
 * Charge state machine for the Valkyrie special. StartSpecial sets the state to none and plays
 * Charge, and PartialCharge and FullCharge raise the state. Release then turns the state into a
 * plain attack (none), Special1 (partial) or Special2 (full); in the empty state it does nothing.
 * The four parts are child hitboxes that EnableSpecial switches on one at a time, and parts[0] is
 * the only one set up as partial.
 */
using UnityEngine;

public class ValkyrieAttack : MeleeAttack {
    public enum ChargeState {
        none,
        partial,
        full,
        empty,
    }
    private Valkyrie parent;
    public ValkyrieSpecialPart[] parts;
    private ChargeState state;
    public override void Init(CharacterClass _character) {
        base.Init(_character);
        parent = character as Valkyrie;
        // Assumes at least four parts; only the first uses the partial damage multiplier.
        parts[0].Init(parent, true);
        parts[1].Init(parent);
        parts[2].Init(parent);
        parts[3].Init(parent);
    }
    public void Release() {
        switch (state) {
            // Released before any charge level: the charge pose is dropped and a normal melee
            // attack starts.
            case ChargeState.none:
                EndSpecial();
                Attack();
                break;
            case ChargeState.partial:
                ClearCharge();
                character.LockDirection = lockdirection;
                anim.Play("Special1");
                // Resetting time restarts the attack cooldown at release.
                time = Time.time;
                break;
            case ChargeState.full:
                ClearCharge();
                character.LockDirection = lockdirection;
                anim.Play("Special2");
                time = Time.time;
                break;
        }
    }

    public float GetCharge() {
        // Charge shown to the UI: full 1, partial 0.5, and none or empty 0.
        switch (state) {
            case ChargeState.full:
                return 1f;
            case ChargeState.partial:
                return 0.5f;
            default:
                return 0;
        }
    }

    public void ClearCharge() {
        state = ChargeState.empty;
    }
    public void PartialCharge() {
        state = ChargeState.partial;
    }
    public void FullCharge() {
        state = ChargeState.full;
    }
    public void DisableSpecial() {
        foreach (ValkyrieSpecialPart p in parts) {
            p.gameObject.SetActive(false);
        }
    }
    public void EnableSpecial(int index) {
        DisableSpecial();
        parts[index].gameObject.SetActive(true);
    }
    public void StartSpecial() {
        // On cooldown the call does nothing and the current state is kept.
        if (!OnCooldown) {
            anim.Play("Charge");
            state = ChargeState.none;
            attacking = true;
            if (legs) {
                main.enabled = false;
                legs.enabled = true;
            }
            attackSprite.enabled = true;
        }
    }
    /// <summary>
    /// Resets everything StartSpecial changed and returns the animator to Idle.
    /// </summary>
    public void EndSpecial() {
        anim.Play("Idle");
        ClearCharge();
        character.LockDirection = false;
        attacking = false;
        attackCollider.enabled = false;
        attackSprite.enabled = false;
        if (legs) {
            main.enabled = true;
            legs.enabled = false;
        }
    }
    public override void EndAttack() {
        // Ending any attack also cancels the charge, and then the base class runs its own reset.
        EndSpecial();
        base.EndAttack();
    }
}
