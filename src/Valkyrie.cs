/*
 * Valkyrie character with a charge special: Special starts charging through ValkyrieAttack, and
 * EndSpecial releases it, which picks an attack from the charge reached. GetCooldown shows the
 * missing charge. The partial and full damage multipliers are read by each ValkyrieSpecialPart
 * hitbox.
 */
using UnityEngine;

public class Valkyrie : CharacterClass {
    public ValkyrieAttack special;
    private bool OnCooldown {
        get {
            return Time.time - cooldownTime < cooldownDuration;
        }
    }
    private float cooldownTime;
    public float specialScalePartial = 1.2f, specialScaleFull = 1.5f;

    public override float GetCooldown() {
        return 1f - special.GetCharge();
    }

    public override void Awake() {
        base.Awake();
        // Repeats the setup from base.Awake, including attack.Init, and then keeps the attack as a
        // ValkyrieAttack for the special calls.
        anim = GetComponent<Animator>();
        sRenderer = GetComponent<SpriteRenderer>();
        move.Init(gameObject);
        attack.Init(this);
        special = attack as ValkyrieAttack;
    }

    public override void Update() {
        base.Update();
    }
    public override bool Attack() {
        // A normal attack is refused while a charge or charged attack marks the attack as active.
        if (!special.isAttacking) {
            return base.Attack();
        }
        return false;
    }
    public override bool EndSpecial() {
        // Release always runs; cooldownTime records when it happened.
        bool end = true;
        if (end) {
            cooldownTime = Time.time;
            special.Release();
        }
        return end;
    }
    public override void EndActions() {
        // Any action-ending event also cancels the charge and discards stored charge before the
        // base attack reset.
        special.EndSpecial();
        special.ClearCharge();
        base.EndActions();
    }
    public override bool Special() {
        special.StartSpecial();
        return true;
    }
}
