/*
 * Builds a level from the blocks listed in names, in array order, then appends an end block. It
 * sets the camera bounds and places the level-end marker at the total width.
 */
using UnityEngine;
using System.Collections.Generic;

public class ByNameLoader : BlockLoader {

	public string[] names;

	public override List<LoadedBlock> Load ()
	{
		List<LoadedBlock> loadedBlocks = new List<LoadedBlock>();

		FillByName(loadedBlocks);

		// endBiome picks the biome-end block instead of the normal level-end block.
		LevelBlock lb = (!endBiome)	?tileContainer.loader.endLevelBlock : tileContainer.loader.endBiomeBlock;
		loadedBlocks.Add(LoadBlock (lb));
		currentWidth += lb.width;

		// Width is counted in block units of 20 tiles of TILE_SIZE each, so a width of 3 gives an
		// x of 3*20*64 = 3840.
		CameraControl.SetBounds(new Vector2(currentWidth * 20*Tile.TILE_SIZE, 44*16));
		GameObject.Instantiate(levelEnd, new Vector3(currentWidth * 20*Tile.TILE_SIZE, 0,0), new Quaternion());

		return loadedBlocks;
	}

	private void FillByName(List<LoadedBlock> loadedBlocks)
	{
		for(int i = 0; i < names.Length; i++)
		{
			LevelBlock lb = tileContainer.loader.GetByName(names[i]);
			loadedBlocks.Add(LoadBlock (lb));
			currentWidth += lb.width;
		}
	}
}
