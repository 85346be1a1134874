/*
 * Melee attack whose normal attacks alternate between the "Attack" and "Attack2" animations
 * through the first flag; specials play "Special". Unlike the base StartAttack, this version does
 * not set LockDirection.
 */
using UnityEngine;

public class DualAttack : MeleeAttack {
    private bool first;
    public override void StartAttack(bool special = false) {
        if (!special) {
            if (anim) {
                // first starts false, so the opening normal attack plays Attack2 and the next one
                // plays Attack.
                if (first) {
                    anim.Play("Attack");
                } else {
                    anim.Play("Attack2");
                }
                first = !first;
            }
            attacking = true;
        } else if (anim) {
            anim.Play("Special");
        }
        if (legs) {
            main.enabled = false;
            legs.enabled = true;
        }

        attackSprite.enabled = true;
        time = Time.time;
    }
}
