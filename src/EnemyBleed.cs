/*
 * A damage-over-time effect that hits the attached enemy once every two seconds and asks the enemy
 * to remove it once its duration has run out.
 */
using UnityEngine;

public class EnemyBleed : EnemyEffect
{
    private const float TICK = 2f;

    private int damage;
    private float duration;

    private float time;

    public EnemyBleed(int _damage, float _duration)
    {
        damage = _damage;
        duration = _duration;
        time = TICK;
    }

    public override void Update()
    {
        base.Update();
        time -= Time.deltaTime;
        if (time <= 0)
        {
            // Adding TICK instead of resetting keeps the ticks evenly spaced when a frame
            // overshoots zero.
            time += TICK;
            enemy.Damage(damage, DamageType.Neutral, 0);
        }
        duration -= Time.deltaTime;
        if (duration <= 0)
        {
            enemy.RemoveDamageEffect(this);
        }
    }
}
