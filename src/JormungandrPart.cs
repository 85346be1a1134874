/*
 * Body segment that passes its own damage on to the Jormungandr parent and hurts any
 * CharacterClass overlapping its trigger. Knockback pushes away from the segment while the parent
 * is in Burrow2, and otherwise opposite the segment's horizontal scale.
 */
using UnityEngine;

public class JormungandrPart : Damageable, DamageSource {
    private Jormungandr parent;

    // Use this for initialization
    void Start() {
        // Damage and DamagePlayer both read parent, so it must be found here first.
        parent = GetComponentInParent<Jormungandr>();
    }

    // Update is called once per frame
    void Update() {
    
    }

    void OnTriggerStay2D(Collider2D other) {
        CharacterClass player = other.GetComponent<CharacterClass>();
        if (player)
        {
            player.Damage(this);
        }
    }
    public override float Damage(float damage, DamageType damType, float sourceX)
    {
        return parent.Damage(damage, damType, sourceX);
    }
    public virtual int DamagePlayer(CharacterClass player)
    {
        // Clamped to the range 0 to attack: with attack 10, a reduction of 4 gives 6 and a
        // reduction of 12 gives 0.
        int damage = Mathf.Clamp(parent.GetAttack() - player.DamageReduction(), 0, parent.GetAttack());
        if (damage > 0)
        {
            // If Hit returns false, there is no knockback and the method returns 0.
            if (player.Hit(null))
            {
                if (parent.playState == Jormungandr.PlayState.Burrow2)
                {
                    var direction = (player.transform.position.x > transform.position.x ? 1 : -1);
                    player.KnockBack(direction, 1);
                }
                else
                {
                    player.KnockBack(-transform.lossyScale.x, 1);
                }
                return damage;
            }
        }
        return 0;
    }
    public float DamageDirection(CharacterClass player)
    {
        if (parent.playState == Jormungandr.PlayState.Burrow2)
        {
            return (player.transform.position.x > transform.position.x ? 1 : -1);
        }
        // Gives the same direction as the knockback in DamagePlayer.
        return -transform.lossyScale.x;
    }
    public bool Blockable
    {
        get{ return false; }
    }
    public GameObject gameObj
    {
        get { return gameObject; }
    }
}
