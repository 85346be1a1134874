/*
 * Enemy projectile that, on a landed hit, briefly knocks the player back and applies a slowing
 * debuff.
 */
using UnityEngine;

public class LowShot : EnemyProjectile {

    public SlowingDebuff debuff;
    public override int DamagePlayer (CharacterClass player) {
        // Reduced damage never drops below 0; at 0, Hit is never called and no effect applies.
        int damage = Mathf.Clamp(this.damage - player.DamageReduction(), 0, this.damage);
        if  (damage > 0 && player.Hit()) {
            player.KnockBack(DamageDirection(player),.25f);
            player.AddPlayerEffect(debuff);
            return damage;
        } 
        return 0;
    }
}
