/*
 * Hitbox for one piece of the Valkyrie charged attack: on overlap it deals the Valkyrie's
 * DamageValue times the partial or full multiplier and reports positive damage on enemies back to
 * the Valkyrie. Example: DamageValue 10 gives 12 with a partial scale of 1.2 and 15 with a full
 * scale of 1.5.
 */
using UnityEngine;

public class ValkyrieSpecialPart : MonoBehaviour {
    private bool partial = false;
    private Valkyrie parent;
    /// <summary>
    /// parent must be set through Init before any overlap, because OnTriggerStay2D reads it.
    /// </summary>
    public void Init(Valkyrie _parent, bool _partial = false) {
        parent = _parent;
        partial = _partial;
    }
    void OnTriggerStay2D(Collider2D other) {
        Damageable damageable = other.GetComponent<Damageable>();
        if (damageable) {
            float scale = (partial) ? parent.specialScalePartial : parent.specialScaleFull;
            float damage = damageable.Damage(parent.DamageValue * scale, parent.damageType, transform.position.x);
            if (damage > 0 && damageable is Enemy) {
                parent.OnDamageEnemy(damage, (Enemy)damageable);
            }
        }
    }
}
