/*
 * Base for effects on an enemy: AttachEffect stores the target, while RemoveEffect and the
 * per-frame Update do nothing here.
 */
using UnityEngine;

public class EnemyEffect {
    protected Enemy enemy;

    public virtual void AttachEffect(Enemy _enemy)
    {
        enemy = _enemy;
    }

    public virtual void RemoveEffect(Enemy _enemy)
    {

    }

    public virtual void Update()
    {

    }
}
