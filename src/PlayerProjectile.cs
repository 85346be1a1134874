/*
 * Straight-line player projectile: Awake records the starting x, Update moves it along its local x
 * axis, and it destroys itself after travelling more than distance tiles. Fire must be called
 * right after spawning to set speed, damage, type, range and owner. A negative speed also mirrors
 * the sprite. On overlap it damages any Damageable, reports to the owning player, plays a sound
 * and can be destroyed by hits or terrain.
 */
using UnityEngine;

public class PlayerProjectile : MonoBehaviour {
    private const float MULT = 100f;
    [HideInInspector] public float speed;
    [HideInInspector] public float damage;
    public DamageType dType;
    private float distance;
    private float startX;
    private CharacterClass player;
    public AudioClip projectileSound;
    public AudioClip damageSound;
    public bool destroyOnTerrain = true, destroyOnHit = true;
    void Awake() {
        startX = transform.position.x;
    }
    void Update() {
        // Speed is scaled by MULT per second: a speed of 5 moves 500 units per second, and a
        // negative speed moves backwards.
        transform.Translate(speed * MULT * Time.deltaTime, 0, 0);
        float dist = transform.position.x - startX;
        // Range counts in tiles from the spawn x in either direction: distance 4 removes the
        // projectile once it is more than 4 * Tile.TILE_SIZE units away.
        if (Mathf.Abs(dist) > distance * Tile.TILE_SIZE) {
            Destroy(gameObject);
        }
    }

    public void Fire(float _speed, float _damage, DamageType _dType, float _distance, CharacterClass _player) {
        player = _player;
        speed = _speed;
        damage = _damage;
        dType = _dType;
        distance = _distance;
        // Mirrors the sprite by flipping localScale.x for leftward shots; the movement direction
        // comes from the sign of speed alone.
        if (speed < 0) {
            Vector3 scale = transform.localScale;
            scale.x = scale.x * -1;
            transform.localScale = scale;
        }
		SoundManager.PlaySound(projectileSound);
    }
    void OnTriggerStay2D(Collider2D other) {
        Damageable damageable = other.GetComponent<Damageable>();
        if (damageable) {
            float amount = damageable.Damage(damage, dType, transform.position.x);
            // Unlike melee hits, the amount is reported even when it is zero.
            if (damageable is Enemy) {
                player.OnDamageEnemy(amount, (Enemy)damageable);
            }
			SoundManager.PlaySound(damageSound);
            if (destroyOnHit) {
                Destroy(gameObject);
            }
		}
        // Terrain is matched by the layer named "Terrain"; this check runs independently of the
        // Damageable branch.
        if (destroyOnTerrain && other.gameObject.layer == LayerMask.NameToLayer("Terrain")) {
            Destroy(gameObject);
        }
    }
}
