/*
 * Enemy projectile whose damage, reduced by the player's damage reduction, applies a debuff when
 * the hit lands.
 */
using UnityEngine;

public class IcyWind : EnemyProjectile {

    public FylgiaDebuff debuff;
    public override int DamagePlayer (CharacterClass player) {
        // The clamp keeps the reduced damage between 0 and the raw damage.
        int damage = Mathf.Clamp(this.damage - player.DamageReduction(), 0, this.damage);
        if  (damage > 0 && player.Hit()) {
            player.AddPlayerEffect(debuff);
            return damage;
        } 
        return 0;
    }

}
