/*
 * Raven that dies on its first hit. Damage starts the death animation, drops its item and arms a
 * two-second timer, and Update keeps it still until the timer destroys it. Damage always reports
 * 0.
 */
using UnityEngine;

public class StaticRaven : Damageable {
    Animator anim;
    public Movement move;
    bool death;
    float deathtime;
    float deathduration = 2f;
    public DropItem drop;

	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
        // Movement gets the owning GameObject before Update uses it.
        move.Init(gameObject);
	}

	// Update is called once per frame
	void Update () {
        // Before the raven is hit, Update does nothing; afterwards it holds still, feeds Grounded
        // to the animator and counts deathtime down.
        if (death) {
            anim.SetBool("Grounded",move.isGrounded);
            move.Move(0f);
            deathtime -= Time.deltaTime;
            if (deathtime < 0f) {
                Destroy(gameObject);
            }
        }
	}

    public override float Damage(float damage, DamageType damType, float sourceX) {
        // The death flag keeps repeated hits from dropping more loot or restarting the animation.
        if (!death) {
            death = true;
            anim.Play("Death");
            deathtime = deathduration;
            drop.Drop(transform.position);
        }
        return 0;
    }

}
