/*
 * Holds the tile pixel size that loaders use to turn block widths into world positions.
 */
using UnityEngine;

public class Tile : MonoBehaviour 
{
	
	public const int TILE_SIZE = 64;
}
