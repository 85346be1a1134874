/*
 * Each block's enemies may get a Fylgia attached, with chance spawnChance per enemy.
 */
using UnityEngine;

public class GhostSpawner : PostLoader {

	public Fylgia fylgiaPrefab;
	public float spawnChance = 0.1f;
	public int minBlockGap = 3;

	public override void PostLoad (LoadedBlock[] blocks)
	{
		for(int i = 0; i < blocks.Length; i++)
		{
			foreach(Enemy e in blocks[i].enemies)
			{
				if(Random.value < spawnChance)
				{
					Fylgia fylg = Instantiate(fylgiaPrefab);
					fylg.SetEnemy(e);
					blocks[i].AddThing(fylg.gameObject);
					// After a spawn, the next minBlockGap blocks are skipped, e.g. a spawn in
					// block 2 with a gap of 3 moves on to block 6.
					i += minBlockGap;
					break;
				}
			}
		}
	}
}
