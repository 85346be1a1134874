using UnityEngine;

/// <summary>
/// What an enemy knows of the current hero. Ranges are in tiles and measured as straight-line
/// distance between the two positions.
/// </summary>
[System.Serializable]
public class PlayerPercept {
	public float awareRange;
	public float aggroRange;
	public float attackRange;

	private Transform owner;

	public void Init(Transform _owner) {
		owner = _owner;
	}

	/// <summary>
	/// +1 when the hero is right of the owner, else -1.
	/// </summary>
	public float direction() {
		return PartyManager.GetPlayerPosition().x > owner.position.x ? 1f : -1f;
	}

	/// <summary>
	/// The hero's offset from the owner in tiles, each axis clamped to -1..1, for use as a move
	/// input.
	/// </summary>
	public Vector2 Offset() {
		Vector2 offset = (PartyManager.GetPlayerPosition() - (Vector2)owner.position) / Tile.TILE_SIZE;
		return new Vector2(Mathf.Clamp(offset.x, -1f, 1f), Mathf.Clamp(offset.y, -1f, 1f));
	}

	/// <summary>
	/// How many tiles the hero is above the owner; negative when below.
	/// </summary>
	public float LevelOffset() {
		return (PartyManager.GetPlayerPosition().y - owner.position.y) / Tile.TILE_SIZE;
	}

	public bool OnLevel() {
		return Mathf.Abs(LevelOffset()) <= 1f;
	}

	public bool InAwareRange() {
		return InRange(awareRange);
	}

	public bool InAggroRange() {
		return InRange(aggroRange);
	}

	public bool InAttackRange() {
		return InRange(attackRange);
	}

	private bool InRange(float range) {
		return Vector2.Distance(PartyManager.GetPlayerPosition(), (Vector2)owner.position) <= range * Tile.TILE_SIZE;
	}
}
