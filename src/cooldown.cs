/*
 * Shows a cooldown as a sprite frame chosen from cdAnimation by the fraction last set, and plays a
 * shine animation once when the fraction returns to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class cooldown : MonoBehaviour {
    private float cdFraction;


    protected Image img;

    public Sprite[] cdAnimation;
    Animator anim;
    bool ready = true;
    // Use this for initialization
    void Awake () 
    {
       img = GetComponent<Image>();
       anim = GetComponent<Animator>();
    }

    void Start()
    {
    }

    void Update() {
        // A fraction of 1 shows frame 0 and a fraction of 0 the last frame; with 10 frames, 0.5
        // gives floor(0.5 * 9) = 4. Expects a fraction from 0 to 1.
        int index = Mathf.FloorToInt((1-cdFraction) * (cdAnimation.Length-1));
        img.sprite = cdAnimation[index];

        if (cdFraction <= 0f && !ready) {
            anim.enabled = true;
            anim.Play("shine");
            ready = true;
        }
    }

    public void setCooldown (float _cdFraction)
    {
        cdFraction = _cdFraction;
        // Any positive fraction stops the animator and rearms the shine.
        if (cdFraction > 0f) {
            anim.enabled = false;
            ready = false;
        }
    }
}
