using UnityEngine;

/// <summary>
/// The prefabs a level is built from. tiles is indexed by the level file's tile number less one;
/// padding is the index of the tile filling under the blocks.
/// </summary>
public class TileContainer : MonoBehaviour
{
	public Tile[] tiles;
	public int padding;
	public Enemy[] enemies;
	public Enemy[] randomEnemies;
	public Scenery[] scenery;
	public BlockList loader;

	public Tile PlaceTile(int x, int y, int index)
	{
		return Place(x, y, tiles[index], 0f) as Tile;
	}

	/// <summary>
	/// Places a copy of prefab in tile cell (x, y) at depth z.
	/// </summary>
	public MonoBehaviour Place(int x, int y, MonoBehaviour prefab, float z)
	{
		return Instantiate(prefab, new Vector3(x * Tile.TILE_SIZE, y * Tile.TILE_SIZE, z), new Quaternion()) as MonoBehaviour;
	}
}
