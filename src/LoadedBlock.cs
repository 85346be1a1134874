/*
 * Holds the objects spawned for one level block, along with its x range, minimum y and difficulty.
 * Enable and Disable switch all of them, plus any extras added through AddThing, on or off
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadedBlock
{
	public Tile[] tiles;
	public Scenery[] scenery;
	public Enemy[] enemies;
	public float minX, maxX;
	public int difficulty;
	public float minY;

	/// <summary>
	/// Extra objects, such as post-load spawns, that are toggled with the block.
	/// </summary>
	public List<GameObject> others;

	public LoadedBlock(Tile[] _tiles, Scenery[] _scenery, Enemy[] _enemies, float _minX,float _maX, int _difficulty, float _minY)
	{
		tiles = _tiles;
		scenery = _scenery;
		enemies = _enemies;

		// Each enemy is linked back to this block. The enemies array must not be null, or foreach
		// throws.
		foreach(Enemy e in enemies)
		{
			e.SetBlock (this);
		}

		minX = _minX;
		maxX = _maX;
		difficulty = _difficulty;
		minY = _minY;

		others = new List<GameObject>();
	}

	public void Disable()
	{
		for(int i = 0; i < tiles.Length; i++)
		{
			// Unity's bool conversion skips null or destroyed objects, so removed pieces do not
			// throw.
			if(tiles[i])
				tiles[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < scenery.Length; i++)
		{
			if(scenery[i])
				scenery[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < enemies.Length; i++)
		{
			if(enemies[i])
				enemies[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < others.Count; i++)
		{
			if(others[i])
				others[i].SetActive(false);
		}
	}

	public void Enable()
	{
		for(int i = 0; i < tiles.Length; i++)
		{
			if(tiles[i])
				tiles[i].gameObject.SetActive(true);
		}
		for(int i = 0; i < scenery.Length; i++)
		{
			if(scenery[i])
				scenery[i].gameObject.SetActive(true);
		}
		for(int i = 0; i < enemies.Length; i++)
		{
			if(enemies[i])
				enemies[i].gameObject.SetActive (true);
		}

		for(int i = 0; i < others.Count; i++)
		{
			if(others[i])
				others[i].SetActive(true);
		}
	}

	public void AddThing(GameObject thing)
	{
		others.Add(thing);
	}
}
