/*
 * Melee hitbox attached to a character. StartAttack plays the animation, shows the attack sprite,
 * swaps the main and legs renderers and records the start time. EnableCollider, DisableCollider,
 * End and SignalChar are public steps that switch the hitbox on, off or forward to the owner.
 * While the collider is on, every overlapping Damageable takes the scaled character damage, and
 * positive damage to enemies is reported back. Start calls EndAttack, so the hitbox begins hidden
 * and disabled.
 */
using UnityEngine;

public class MeleeAttack : PlayerAttack {
    public bool lockdirection = true;
    protected Animator anim;
    protected Collider2D attackCollider;
    protected SpriteRenderer attackSprite;
    /// <summary>
    /// Character damage times damageScale, which defaults to 1 and is changed only through
    /// setDamage.
    /// </summary>
    private float DamageValue {
        get {
            return character.DamageValue * damageScale;
        }
    }
    private float damageScale = 1f;
    public AudioClip attackSound;

    public virtual void Start() {
        attackCollider = GetComponent<Collider2D>();
        attackSprite = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        EndAttack();
    }
    public void setDamage(float _damageScale) {
        damageScale = _damageScale;
    }
    public override bool Attack() {
        // Attack sets no timestamp itself; StartAttack records time, which is what the cooldown
        // check reads.
        if (!OnCooldown) {
            StartAttack(false);
            return true;
        }
        return false;
    }
    public override void StartAttack(bool special = false) {
        character.LockDirection = lockdirection;
        if (!special) {
            if (anim) {
                anim.Play("Attack");
            }
            // Only normal attacks set attacking; a special leaves it as it was, so EnableCollider
            // during a special ends the attack unless a normal attack was already running.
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

    public void EnableCollider() {
        // The hitbox turns on only if the attack is still active and the owner may attack;
        // otherwise the attack is shut down completely.
        if (!character.doNotAttack && attacking) {
            attackCollider.enabled = true;
        } else {
            End();
        }
    }
    public void End() {
        EndAttack();
    }
    public void DisableCollider() {
        attackCollider.enabled = false;
    }

    public override void EndAttack() {
        if (anim) {
            // Also clears LockDirection and hides the hitbox and sprite, so it can be called at
            // any point to reset the attack.
            anim.StopPlayback();
        }
        character.LockDirection = false;
        attacking = false;
        attackCollider.enabled = false;
        attackSprite.enabled = false;
        if (legs) {
            main.enabled = true;
            legs.enabled = false;
        }
    }
    void OnTriggerStay2D(Collider2D other) {
        Damageable damageable = other.GetComponent<Damageable>();
        if (damageable) {
            float dealt = damageable.Damage(DamageValue, character.damageType, transform.position.x);
            // Only positive damage on an Enemy is forwarded, so listeners are not told about
            // resisted hits or hits on other Damageables.
            if (dealt > 0 && damageable is Enemy) {
                character.OnDamageEnemy(dealt, (Enemy)damageable);
            }
        }
    }
    public void SignalChar() {
        character.Signal();
    }
}
