/*
 * Health bar for a party member. setHP updates the health slider and shakes the bar in proportion
 * to the HP lost, while a second decay slider eases down to the health value after a delay. Each
 * frame, Update eases the bar toward targetPos, adds shake noise and writes the result to its
 * RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class healthBar : MonoBehaviour {
    public Image portrait;
    public Slider health;
    public Slider decay;
	public Image cooldownIcon;

    public float decayDelay = 0.5f;
    public float decayIncrement = 0.1f;
    float lastUpdated = 0;

    Vector3 localPos;
    Vector3 targetPos;
    bool shake;
    float shakeTime;
    float shakeIntensity;

    public void init(Sprite charPortrait, Sprite charCooldownIcon, DamageType charDamType) {
        // The fill sprite is loaded from Resources by the damage type's name, for example Slash.
        Sprite damTypeSprite = Resources.Load<Sprite>(charDamType.ToString());
        health.fillRect.GetComponent<Image>().sprite = damTypeSprite;
        portrait.sprite = charPortrait;
		cooldownIcon.sprite = charCooldownIcon;
    }

    void Awake() {
        // The starting position is read here; targetPos stays at zero until SetTargetPos is
        // called, and Update eases toward it regardless.
        localPos = GetComponent<RectTransform>().localPosition;
    }

    void Update() {
        localPos = Vector3.Lerp(localPos,targetPos,0.2f);
        // Decay waits decayDelay seconds after the last setHP, then closes 10% of the remaining
        // gap per frame with the default increment.
        if (lastUpdated < Time.time - decayDelay) {
            decay.value = Mathf.Lerp(decay.value,health.value,decayIncrement);
        }
        if (shake) {
            // The noise is added to localPos itself, so the next frame's Lerp toward targetPos
            // pulls it back.
            Vector3 noise = (Vector3) Random.insideUnitCircle * shakeIntensity;
            localPos = localPos + noise;
            shakeTime -= Time.deltaTime;
            if (shakeTime <= 0f) {
                shake = false;
                shakeIntensity = 0f;
            }
        }
        GetComponent<RectTransform>().localPosition = localPos;
    }

    public void SetTargetPos(Vector3 _targetPos) {
        targetPos = _targetPos;
    }

    public float getHP() {
        return health.value;
    }

    public void setHP(float _value) {
        lastUpdated = Time.time;
        // A loss of 0.1 shakes at intensity 2 for 0.1 seconds; a gain gives a negative duration,
        // so the shake ends after one frame.
        hpShake((health.value-_value)*20f,health.value-_value);
        health.value = _value;
    }

    public void hpShake(float intensity, float duration) {
        shake = true;
        shakeTime = duration;
        shakeIntensity = intensity;
    }

	public cooldown getCooldownObject() {
		return cooldownIcon.GetComponentInChildren<cooldown>();
	}

}
