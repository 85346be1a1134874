/*
 * Dark-elf character whose special fires a DarkElfSpecial projectile; when that projectile reports
 * a hit through SpecialHit, the target and direction are stored and Special1 plays, and Teleport
 * then plays Special2, places the elf behind the target and attacks. The special shares its gate
 * with the normal attack's cooldown, and cooldownTime starts at -100, so it is usable right away.
 */
using UnityEngine;

public class DarkElf : CharacterClass {
    public DarkElfSpecial shot;
    public Vector3 offset;
    private bool OnCooldown {
        get {
            return Time.time - cooldownTime < cooldownDuration;
        }
    }
    private Damageable target;
    private float dir;
    private float cooldownTime = -100f;
    public float speed = 50f;
    public float distance = 6f;
    public override float GetCooldown() {
        // Fraction of the cooldown still remaining: 1 just after use, falling linearly to 0 after
        // cooldownDuration seconds.
        return 1f - Mathf.Clamp01((Time.time - cooldownTime) / cooldownDuration);
    }
    public override bool Special() {
        bool start = !Blocked() && !OnCooldown && !attack.OnCooldown;
        if (start) {
            cooldownTime = Time.time;
            // Spawned 25 units ahead in the facing direction and 5 units up, with its speed signed
            // by the same direction.
            DarkElfSpecial shotObj = Instantiate(shot, transform.position + new Vector3(25 * Direction, 5), new Quaternion()) as DarkElfSpecial;
            shotObj.Fire(speed * Direction, distance, this);
        }
        return start;
    }
    public void SpecialHit(Damageable _target, float _dir) {
        target = _target;
        dir = _dir;
        anim.Play("Special1");
    }
    public void Teleport() {
        anim.Play("Special2");
        BoxCollider2D col = target.GetComponent<BoxCollider2D>();
        // A target without a BoxCollider2D leaves the elf in place and triggers no attack.
        if (col) {
            // Lands col.size.x + 25 units on the side of the target opposite dir, 5 units higher,
            // at z -2.
            float dist = (col.size.x + 25) * dir;
            transform.position = new Vector3(target.transform.position.x - dist, target.transform.position.y + 5, -2);
            Attack();
        }
    }
    public void OnDrawGizmos() {
        base.OnDrawGizmos();
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position + offset, new Vector3(5, 5, 5));
    }
}
