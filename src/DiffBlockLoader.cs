/*
 * Builds a level from an entry block, a run of blocks picked by difficulty segments, and an exit
 * block. Each pick is chained to the previous block's exit height, so adjacent blocks connect. The
 * shared currentWidth then sets the camera bounds and the level-end position.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiffBlockLoader : BlockLoader
{
	public DifficultyValue[] blockDifficulties;

	public override List<LoadedBlock> Load ()
	{
		List<LoadedBlock> loadedBlocks = new List<LoadedBlock>();

		LevelBlock block = LoadEntry(loadedBlocks);
		block = FillByDifficulty(blockDifficulties, block, loadedBlocks);
		LoadExit (block, loadedBlocks);

		CameraControl.SetBounds(new Vector2(currentWidth * 20*Tile.TILE_SIZE, 44*16));
		Instantiate(levelEnd, new Vector3(currentWidth * 20*Tile.TILE_SIZE, 0,0), new Quaternion());

		return loadedBlocks;
	}

	public LevelBlock FillByDifficulty(DifficultyValue[] blockDiffs, LevelBlock block, List<LoadedBlock> loadedBlocks)
	{
		// This is the entry height of the end block that LoadExit will attach. The final segment
		// needs it so its last block can meet that end block.
		int exitHeight = (!endBiome)	?tileContainer.loader.endLevelBlock.entryHeight : tileContainer.loader.endBiomeBlock.entryHeight;//Exit height

		for(int i = 0; i < blockDiffs.Length; i++)
		{
			int tempWidth = 0;

			// Only the last segment passes exitHeight to the search. Earlier segments only need to
			// match the previous block.
			if(i != blockDiffs.Length - 1)
			{
				// Blocks are added until the segment's target width is reached. The remaining
				// width is passed to each search.
				while(tempWidth < blockDiffs[i].width)
				{
					// Searching by the previous block's exitHeight keeps consecutive blocks level
					// with each other.
					block = GetRandom(tileContainer.loader.SearchByDifficulty(block.exitHeight, blockDiffs[i].difficulty, blockDiffs[i].width - tempWidth), block.mapName);
					loadedBlocks.Add(LoadBlock (block));
					currentWidth += block.width;
					tempWidth += block.width;
				}
			}
			else
			{
				while(tempWidth < blockDiffs[i].width)
				{
					block = GetRandom(tileContainer.loader.SearchByDifficulty(block.exitHeight, blockDiffs[i].difficulty, blockDiffs[i].width - tempWidth, exitHeight), block.mapName);//Exit height
					loadedBlocks.Add(LoadBlock (block));
					currentWidth += block.width;
					tempWidth += block.width;
				}
			}
		}

		// Returns the last placed block so LoadExit can connect to it. If blockDiffs is empty,
		// this is the entry block unchanged.
		return block;

	}
}
