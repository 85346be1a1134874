using UnityEngine;

/// <summary>
/// Ranged special that flies straight along local x and hands its hits to the DarkElf that fired
/// it.
/// </summary>
public class DarkElfSpecial : MonoBehaviour {
    private const float MULT = 100f;

    private float startX;

    [HideInInspector]
    public float speed;
    private float distance;

    private DarkElf player;

    private void Awake()
    {
        //store start x-value
        startX = transform.position.x;
    }

    // Update is called once per frame
    void Update () {
        //move projectile
        transform.Translate(speed * MULT * Time.deltaTime, 0, 0);

        //if projectile has traveled its full distance
        float traveled = transform.position.x - startX;
        // distance counts units of 64 world units, so a distance of 3 ends the shot 192 units from
        // where it started.
        if (Mathf.Abs(traveled) > distance * Tile.TILE_SIZE)
            Destroy(gameObject);
	}

    void OnTriggerStay2D(Collider2D other)
    {
        Damageable d = other.GetComponent<Damageable>();
        // The shot strikes only the first Damageable it touches and is destroyed straight after.
        if (d)
        {
            print("words");

            // Knockback direction follows the sign of the travel speed, not the target's position.
            float dir = (speed > 0) ? 1 : -1;
            player.SpecialHit(d, dir);

            Destroy(gameObject);
        }
        //if projectile hits a wall or other blocking object
        if (other.gameObject.layer == LayerMask.NameToLayer("Terrain"))
            Destroy(gameObject); //destroy the projectile
    }

    /// <summary>
    /// Needs calling right after spawning; until then speed and distance are zero and player is
    /// null.
    /// </summary>
    public void Fire(float _speed, float _distance, DarkElf _player)
    {
        speed = _speed;
        distance = _distance;
        player = _player;
    }
}
