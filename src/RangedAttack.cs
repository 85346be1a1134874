/*
 * Ranged attack that spawns PlayerProjectile instances at Offset. Attack only starts the animation
 * and records the time, and the separate Fire method spawns the normal shot. If the owner cannot
 * attack at that point, Fire cancels the attack instead. The two FireSpecial overloads spawn shots
 * with caller-supplied values, and SignalChar forwards to the owner's Signal, which is how Elf
 * fires its super shot.
 */
using UnityEngine;

public class RangedAttack : PlayerAttack {
    public Animator anim;
    public PlayerProjectile projectile;
    private PlayerProjectile special;
    public float speed = 5f;
    public float distance = 4f;

    [SerializeField] private Vector3 offset;
    public Vector3 Offset {
        get {
            // Scaled by lossyScale so that a mirrored object mirrors the spawn point: offset (10,
            // 5, 0) with lossyScale (-1, 1, 1) gives (-10, 5, 0).
            return Vector3.Scale(offset, transform.lossyScale);
        }
    }
    public SpriteRenderer attackSprite;

    /// <summary>
    /// Sets the owner and cooldown time the same way the base Init does, and also caches the
    /// Animator and SpriteRenderer used by StartAttack and EndAttack.
    /// </summary>
    public override void Init(CharacterClass _character) {
        character = _character;
        time = Time.time - cooldown;
        anim = GetComponent<Animator>();
        attackSprite = GetComponent<SpriteRenderer>();
    }

    public override bool Attack() {
        if (!OnCooldown) {
            time = Time.time;
            StartAttack(false);
            return true;
        }
        return false;
    }

    public void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position + Offset, new Vector3(5, 5, 5));
    }

    public void Fire() {
        if (!character.doNotAttack) {
            PlayerProjectile obj = Instantiate(projectile, transform.position + Offset, new Quaternion()) as PlayerProjectile;
            // Speed is signed by the owner's facing, and time is reset so that the cooldown
            // restarts from the moment of release.
            obj.Fire(speed * character.Direction, character.DamageValue, character.damageType, distance, character);
            time = Time.time;
        } else {
            EndAttack();
        }
    }

    /// <summary>
    /// Uses the default projectile, with the direction passed in rather than taken from the owner's
    /// facing.
    /// </summary>
    public void FireSpecial(float damage, DamageType dType, float direction) {
        PlayerProjectile obj = Instantiate(projectile, transform.position + Offset, new Quaternion()) as PlayerProjectile;
        obj.Fire(speed * direction, damage, dType, distance, character);
    }

    /// <summary>
    /// Uses the given prefab, speed and range, with direction taken from the owner's facing;
    /// neither overload touches the cooldown time.
    /// </summary>
    public void FireSpecial(PlayerProjectile _projectile, float _speed, float _distance, float damage, DamageType dType) {
        PlayerProjectile obj = Instantiate(_projectile, transform.position + Offset, new Quaternion()) as PlayerProjectile;
        obj.Fire(_speed * character.Direction, damage, dType, _distance, character);
    }

    public override void StartAttack(bool special = false) {
        if (!special) {
            if (anim) {
                anim.Play("Attack");
            }
        } else if (anim) {
            anim.Play("Special");
        }
        if (legs) {
            main.enabled = false;
            legs.enabled = true;
        }
        attacking = true;
        attackSprite.enabled = true;
        time = Time.time;
    }
    public void End() {
        EndAttack();
    }

    public void SignalChar() {
        character.Signal();
    }

    /// <summary>
    /// Unlike MeleeAttack.EndAttack, this stops no animation and leaves LockDirection unchanged.
    /// </summary>
    public override void EndAttack() {
        attacking = false;
        attackSprite.enabled = false;
        if (legs) {
            main.enabled = true;
            legs.enabled = false;
        }
    }
}
