/*
 * Damage from an enemy shot: the player's DamageReduction is subtracted and the result clamped to
 * between 0 and damage, so 10 against a reduction of 4 gives 6. Damage is dealt and knockback
 * applied only if Hit accepts; otherwise the result is 0.
 */
using UnityEngine;

public class HighShot : EnemyProjectile
{
    
    public override int DamagePlayer(CharacterClass player)
    {
        //players defense prevents some damage
        int finalDamage = Mathf.Clamp(damage - player.DamageReduction(), 0, damage);
        if (finalDamage > 0 && player.Hit(null))
        {
			player.KnockBack(DamageDirection(player), 1);
            return finalDamage;
        }
        return 0;
    }
}
