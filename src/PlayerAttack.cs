/*
 * Shared base for character attacks: it holds the owning character and two renderers (main and
 * legs) that the subclasses swap while an attack plays. Init stores the owner and sets time to
 * cooldown seconds in the past.
 */
using UnityEngine;

public abstract class PlayerAttack : AttackClass {
    protected CharacterClass character;
    [SerializeField] protected SpriteRenderer main;
    [SerializeField] protected SpriteRenderer legs;

    public virtual void Init(CharacterClass _character) {
        character = _character;
        time = Time.time - cooldown;
    }

    public virtual void StartAttack(bool special = false) {

    }
}
