using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for every enemy kind: health and weaknesses, contact damage to the hero, effects such as
/// bleeding, and the wall, edge and wander helpers the kinds build their states from.
/// </summary>
public class Enemy : Damageable, DamageSource {
	/// <summary>
	/// How far past its front the wall and edge checks look.
	/// </summary>
	private const float LOOK_AHEAD = 16f;
	/// <summary>
	/// No ground within this depth just ahead of the front foot counts as an edge; half a tile,
	/// so any drop of a whole tile does.
	/// </summary>
	private const float EDGE_DEPTH = Tile.TILE_SIZE / 2f;

	public Movement move;
	public PlayerPercept percept;
	public DropItem loot;
	public Weaknesses weaknesses;
	public float maxHealth;
	public int attack;
	public float invinDuration;
	public float deathDuration;
	public AudioClip deathSound;
	/// <summary>
	/// Wandering moves at this input scale and turns round every repeat seconds.
	/// </summary>
	public float speed;
	public float repeat;

	protected Animator anim;
	protected float health;
	/// <summary>
	/// When the last accepted hit landed; hits within invinDuration of it are ignored.
	/// </summary>
	protected float hitTime;
	/// <summary>
	/// When it died; most kinds drop their loot deathDuration after it.
	/// </summary>
	protected float deathTime;
	/// <summary>
	/// Seconds since the wander direction last changed.
	/// </summary>
	protected float time;
	/// <summary>
	/// The way it wanders, +1 right or -1 left; FlipDirection keeps it in step with the facing.
	/// </summary>
	protected float direction = 1f;

	// Created here rather than in Start: listeners are added as soon as the level is loaded, and
	// some kinds hide Awake.
	private List<DamageListener> listeners = new List<DamageListener>();
	private List<EnemyEffect> enemyEffects = new List<EnemyEffect>();
	private List<EnemyEffect> toRemove = new List<EnemyEffect>();

	public bool Blockable { get { return true; } }
	public GameObject gameObj { get { return gameObject; } }

	#region Unity Scripts

	public virtual void Start() {
		anim = GetComponent<Animator>();
		move.Init(gameObject);
		percept.Init(transform);
		health = maxHealth;
	}

	public virtual void Update() {
		// Effects may ask to be removed while the list is being run; RemoveDamageEffect queues
		// them and the removal completes here.
		foreach(EnemyEffect e in enemyEffects) {
			e.Update();
		}
		foreach(EnemyEffect e in toRemove) {
			CompleteRemove(e);
		}
		toRemove.Clear();
	}

	public virtual void OnTriggerStay2D(Collider2D other) {
		CharacterClass player = other.GetComponent<CharacterClass>();
		if(player) {
			player.Damage(this);
		}
	}

	#endregion

	#region Effects and Listeners

	public void AddEnemyEffect(EnemyEffect effect) {
		enemyEffects.Add(effect);
		effect.AttachEffect(this);
	}

	public void RemoveDamageEffect(EnemyEffect effect) {
		toRemove.Add(effect);
	}

	private void CompleteRemove(EnemyEffect effect) {
		effect.RemoveEffect(this);
		enemyEffects.Remove(effect);
	}

	public void AddListener(DamageListener listener) {
		listeners.Add(listener);
	}

	public void RemoveListener(DamageListener listener) {
		listeners.Remove(listener);
	}

	#endregion

	#region Damage

	public override float Damage(float damage, DamageType damType, float sourceX) {
		if(Time.time < hitTime + invinDuration) {
			return 0;
		}
		hitTime = Time.time;
		float tDamage = damage * weaknesses.getMultiplier(damType);
		health -= tDamage;
		if(health <= 0) {
			GameStatsManager.IncEnemiesKilled();
			// Told from a copy, so a listener may unsubscribe while it is being told.
			foreach(DamageListener listener in listeners.ToArray()) {
				listener.Signal(this);
			}
			Die();
		}
		return tDamage;
	}

	/// <summary>
	/// Drops the loot and goes at once; the kinds with a death animation override this.
	/// </summary>
	protected virtual void Die() {
		loot.Drop(transform.position);
		Destroy(gameObject);
	}

	public virtual int DamagePlayer(CharacterClass player) {
		int damage = Mathf.Clamp(GetAttack() - player.DamageReduction(), 0, attack);
		if(damage > 0 && player.Hit()) {
			player.KnockBack(DamageDirection(player));
			return damage;
		}
		return 0;
	}

	/// <summary>
	/// Away from the enemy; a hero at exactly its x is pushed left.
	/// </summary>
	public float DamageDirection(CharacterClass player) {
		return player.transform.position.x > transform.position.x ? 1 : -1;
	}

	public int GetAttack() {
		return attack;
	}

	#endregion

	#region Movement

	/// <summary>
	/// Turns to face the hero; true when it turned.
	/// </summary>
	protected virtual bool PerceiveFlip() {
		if(percept.direction() * move.Direction < 0) {
			FlipDirection();
			return true;
		}
		return false;
	}

	protected void FlipDirection() {
		move.Flip();
		direction = move.Direction;
		time = 0;
	}

	protected bool Blocked() {
		return FacingWall() || FacingEdge();
	}

	/// <summary>
	/// Rays from the middle of the body and from just above the feet, so a low step counts as a
	/// wall too.
	/// </summary>
	protected bool FacingWall() {
		Vector2 center = BoxCenter();
		Vector2 size = BoxSize();
		Vector2 ahead = new Vector2(move.Direction, 0);
		float reach = size.x / 2f + LOOK_AHEAD;
		RaycastHit2D middle = Physics2D.Raycast(center, ahead, reach, (int)move.ground);
		RaycastHit2D foot = Physics2D.Raycast(new Vector2(center.x, center.y - size.y / 2f + .5f), ahead, reach, (int)move.ground);
		return middle.collider != null || foot.collider != null;
	}

	/// <summary>
	/// Casts down from LOOK_AHEAD past the front foot.
	/// </summary>
	protected bool FacingEdge() {
		Vector2 center = BoxCenter();
		Vector2 size = BoxSize();
		Vector2 front = new Vector2(center.x + move.Direction * (size.x / 2f + LOOK_AHEAD), center.y - size.y / 2f + .5f);
		RaycastHit2D ground = Physics2D.Raycast(front, new Vector2(0, -1), EDGE_DEPTH + .5f, (int)move.ground);
		return ground.collider == null;
	}

	/// <summary>
	/// Walks at speed, turning round every repeat seconds and at a wall or an edge.
	/// </summary>
	protected void Wander() {
		time += Time.deltaTime;
		if(time > repeat || Blocked()) {
			FlipDirection();
		}
		move.Move(direction * speed);
	}

	#endregion

	/// <summary>
	/// The collider's height in world units.
	/// </summary>
	public float getHeight() {
		return BoxSize().y;
	}

	/// <summary>
	/// LoadedBlock tells each enemy its block; no kind uses it.
	/// </summary>
	public void SetBlock(LoadedBlock _block) {
	}

	// The collider's box is worked out from its size and offset, as Movement does, so it is
	// still known while the collider is switched off.
	private Vector2 BoxCenter() {
		BoxCollider2D box = GetComponent<BoxCollider2D>();
		Vector3 scale = transform.lossyScale;
		return (Vector2)transform.position + new Vector2(box.offset.x * scale.x, box.offset.y * scale.y);
	}

	private Vector2 BoxSize() {
		BoxCollider2D box = GetComponent<BoxCollider2D>();
		Vector3 scale = transform.lossyScale;
		return new Vector2(box.size.x * Mathf.Abs(scale.x), box.size.y * Mathf.Abs(scale.y));
	}
}
