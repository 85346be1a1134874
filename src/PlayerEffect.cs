/*
 * Base player effect: it keeps the character it was attached to, with overridable remove and
 * per-frame hooks.
 */
using UnityEngine;

public class PlayerEffect {
	protected CharacterClass character;

	public virtual void AttachEffect (CharacterClass _character) {
		character = _character;
	}

	public virtual void RemoveEffect () {}

	public virtual void Update() {}
}
