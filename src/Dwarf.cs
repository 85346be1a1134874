/*
 * Dwarf character with a shield special. Special enters a defending stance that blocks input while
 * grounded and holding more than 1 second of shield. While the defended flag is set, shieldTime
 * drains in real seconds; otherwise it regenerates at regenRate. Reaching zero ends the defence.
 * Blockable hits from the front are cancelled and knock the attacker back, and GetCooldown reports
 * how much shield is missing.
 */
using UnityEngine;

public class Dwarf : CharacterClass {
    private bool defended = false;
    private bool defending = false;
    private bool OnCooldown {
        get {
            return Time.time - cooldownTime < cooldownDuration;
        }
    }
    private float cooldownTime = -100f;
    public float shieldMax = 5f;
    public float regenRate = 0.5f;
    private float shieldTime = 5f;
    public override float GetCooldown() {
        // Example: shieldMax 5 and shieldTime 2 give 1 - 0.4 = 0.6.
        return 1f - Mathf.Clamp01(shieldTime / shieldMax);
    }
    public override bool Blocked() {
        return base.Blocked() || defending;
    }
    public void SetDefended(bool val) {
        defended = val;
    }
    public void Defend() {
        defended = true;
    }
    public void EndDefend() {
        defended = false;
        defending = false;
    }
    public override bool Special() {
        attack.EndAttack();
        // Uses base.Blocked so that the Dwarf's own defending flag does not stop the check; the
        // attack is ended even when the special is refused.
        bool start = !base.Blocked() && move.isGrounded && shieldTime > 1f;
        if (start) {
            Block();
        }
        return start;
    }
    public override bool EndSpecial() {
        defending = false;
        return true;
    }

    private void Block() {
        defending = true;
        move.Stop();
        attack.EndAttack();
        anim.Play("StartBlock");
    }

    public override void Update() {
        base.Update();
        anim.SetBool("Blocking", defending);

        if (defended) {
            shieldTime -= Time.deltaTime;
            if (shieldTime <= 0f) {
                EndDefend();
            }
        } else {
            shieldTime += Time.deltaTime * regenRate;
        }
        // The floor of -0.1 makes a fully drained shield recover a little longer: at regenRate
        // 0.5, going from -0.1 to above 1 takes 2.2 seconds before Special is allowed again.
        shieldTime = Mathf.Clamp(shieldTime, -0.1f, shieldMax);
    }

    public override bool Damage(DamageSource source) {
        // The product is negative when the Dwarf faces opposite to the damage direction, that is
        // toward the source: facing 1 against a damage direction of -1 gives -1, so the hit is
        // blocked.
        if (source.Blockable && defended && move.Direction * source.DamageDirection(this) < 0) {
            Enemy enemy = source.gameObj.GetComponent<Enemy>();
            // A hit from an enemy melee hitbox ends that attack and knocks back its owning enemy
            // rather than the hitbox object.
            EnemyMelee melee = source.gameObj.GetComponent<EnemyMelee>();
            if (melee) {
                melee.EndAttack();
                enemy = melee.enemy;
            }
            if (enemy) {
                float direction;
                // Knockback always pushes the enemy away from the Dwarf, for the enemy's own
                // invincibility duration.
                if (transform.position.x > enemy.transform.position.x) {
                    direction = -1;
                } else {
                    direction = 1;
                }
                enemy.move.KnockBack(direction, enemy.invinDuration);
            }
            return false;
        }
        return base.Damage(source);
    }

    /// <summary>
    /// The shield drops before the base class ends the attack, so any action-ending event such as a
    /// hit or a swap also ends defence.
    /// </summary>
    public override void EndActions() {
        EndDefend();
        base.EndActions();
    }
}
