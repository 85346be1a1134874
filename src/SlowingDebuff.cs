/*
 * Two timed debuffs. Each slows the player and tints them, counts duration down in Update, and
 * asks the character to remove it when time runs out. FylgiaDebuff also takes a share of
 * damageValue on attach and adds it back on removal.
 */
using UnityEngine;

[System.Serializable]
public class FylgiaDebuff : PlayerEffect {

	/// <summary>
	/// The amount damage should be lessened by during the duration, as a percent.
	/// </summary>
	public float damageReduction = 0.2f;
	public Color col = new Color (0.5f, 0.5f, 1f);
	public float slow = 0.8f;
	public float duration = 3f;

	private int lossAmt;
	private float time;

	#region Apply

	public override void AttachEffect (CharacterClass _character) {
		base.AttachEffect(_character);
		character.ApplySlow(slow);
		// The cut is floored and clamped to the whole damage value: 25 damage at 0.2 loses 5, and
		// 4 damage loses floor(0.8) = 0.
		lossAmt = Mathf.Clamp(Mathf.FloorToInt(character.damageValue * this.damageReduction), 0, Mathf.FloorToInt(character.damageValue));
		// lossAmt is stored, so RemoveEffect restores exactly this amount even if damageValue
		// changes meanwhile.
		character.damageValue -= lossAmt;
		character.PlayerColor = col;
		time = duration;
	}

	public override void Update () {
		time -= Time.deltaTime;
		if (time <= 0) {
			character.RemovePlayerEffect(this);
		}
	}

	public override void RemoveEffect () {
		base.RemoveEffect();
		character.RemoveSlow();
		character.damageValue += lossAmt;
		// The colour is reset to white rather than to the colour it had before attach.
		character.PlayerColor = Color.white;
	}

	#endregion
}


[System.Serializable]
public class SlowingDebuff : PlayerEffect {

	public Color col = new Color (0.5f, 0.5f, 1f);
	public float slow = 0.8f;
	public float duration = 3f;

	private float time;

	#region Apply

	public override void AttachEffect (CharacterClass _character) {
		base.AttachEffect(_character);
		character.ApplySlow(slow);
		character.PlayerColor = col;
		time = duration;
	}

	/// <summary>
	/// Time counts down from duration, and once it reaches zero the effect asks its character to
	/// remove it.
	/// </summary>
	public override void Update () {
		time -= Time.deltaTime;
		if (time <= 0) {
			character.RemovePlayerEffect(this);
		}
	}

	public override void RemoveEffect () {
		base.RemoveEffect();
		character.RemoveSlow();
		// Like FylgiaDebuff, it clears the slow and resets the colour to white, but leaves damage
		// alone.
		character.PlayerColor = Color.white;
	}

	#endregion
}
