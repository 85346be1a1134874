/*
 * Elf character whose special, when neither its own cooldown nor the attack's is active, starts
 * the ranged attack's special animation. Signal then fires superShot, with speed, range and damage
 * scaled from the normal shot. Both Fire and Signal treat attack as a RangedAttack.
 */
using UnityEngine;

public class Elf : CharacterClass {
    private bool OnCooldown {
        get {
            return Time.time - cooldownTime < cooldownDuration;
        }
    }
    private float cooldownTime = -100f;
    public PlayerProjectile superShot;
    public float superDamageScale = 2f;
    public float superSpeedScale = 2f;
    public float superDistance = 20f;
    public override float GetCooldown() {
        return 1f - Mathf.Clamp01((Time.time - cooldownTime) / cooldownDuration);
    }
    public override bool Special() {
        // Uses the full Blocked check, so hurt, locked or dead characters cannot start the
        // special.
        bool start = !Blocked() && !OnCooldown && !attack.OnCooldown;
        if (start) {
            cooldownTime = Time.time;
            Fire();
        }
        return start;
    }
    private void Fire() {
        RangedAttack rAttack = attack as RangedAttack;
        rAttack.StartAttack(true);
    }
    public override void Signal() {
        RangedAttack rAttack = attack as RangedAttack;
        // Example: DamageValue 10 and speed 5 with both scales at 2 give a 20-damage shot moving
        // at 10 over superDistance tiles in the facing direction.
        rAttack.FireSpecial(superShot, rAttack.speed * superSpeedScale, superDistance, DamageValue * superDamageScale, damageType);
    }
}
