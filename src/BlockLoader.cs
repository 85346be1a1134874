/*
 * Builds a level from block layouts stored in an XML resource and hands the placed blocks to the
 * sibling Blockhandler. Load places an entry block, then random blocks, then a bridge to the exit
 * block. Each step starts from the previous block's exit height. Every placement starts at
 * currentWidth and then advances it by the block's width, so the steps share that counter and must
 * run in order. Widths are counted in units of 20 tiles.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class BlockLoader : MonoBehaviour
{

    public int pad;
    public DebugDisplay display;
    public TileContainer tileContainer;

    [SerializeField]
    protected int totalWidth;
    protected int currentWidth;
    protected int yOffset;

    public bool startBiome;
    public bool endBiome;

    public LevelEnd levelEnd;
    public GameObject levelStart;

    protected XmlDocument xdoc;
    // Use this for initialization
    void Start()
    {
        //Get root node of file
        xdoc = new XmlDocument();
        // With a null resolver, XmlDocument does not fetch any external DTD or entity that the
        // file refers to.
        xdoc.XmlResolver = null;
        TextAsset asset = Resources.Load("Levels/" + tileContainer.loader.filename) as TextAsset;
        xdoc.LoadXml(asset.text);
        GetComponent<Blockhandler>().Setup(Load().ToArray());

    }


    public virtual List<LoadedBlock> Load()
    {


        List<LoadedBlock> loadedBlocks = new List<LoadedBlock>();
        
        // Order matters: each step continues from the exit height returned by the step before and
        // from the currentWidth it left behind.
        LevelBlock exitBlock = LoadEntry(loadedBlocks);
        
        exitBlock = FillRandom(totalWidth, exitBlock.exitHeight, loadedBlocks);

        LoadExit(exitBlock, loadedBlocks);
        //in pixels
        CameraControl.SetBounds(new Vector2(currentWidth * 20 * Tile.TILE_SIZE, 7 * Tile.TILE_SIZE * 11 / 7));
        Instantiate(levelEnd, new Vector3(currentWidth * 20 * Tile.TILE_SIZE, 0, 0), new Quaternion());
        return loadedBlocks;
    }


    public LoadedBlock LoadBlock(LevelBlock block)
    {
        // The block's index selects its map node; the griddata children list its tiles row by row,
        // starting from the top row.
        XmlNodeList nodes = xdoc["root"]["maps"].ChildNodes[block.index]["layers"]
                                ["layer"]["griddata"].ChildNodes;

        int startXTile = currentWidth * 20;
        display.AddLabel(new Vector2(startXTile * Tile.TILE_SIZE, 0), block.mapName);
        display.AddLabel(new Vector2((startXTile + 3) * Tile.TILE_SIZE, 0), block.difficulty.ToString());
        int blockWidth = block.width * 20;
        int blockHeight = block.height * 11;

        List<Tile> tiles = new List<Tile>();
        for (int i = 0; i < nodes.Count; i++)
        {
            int tile = int.Parse(nodes[i].Attributes["tile"].Value);
            if (tile != 0)
            {
                int x = i % blockWidth;
                // Example: a block 1 wide and 1 high is 20 by 11 tiles; node i = 45 gives x = 5
                // and row 2 from the top, so y = 11 - 2 - 1 + yOffset = 8 + yOffset.
                int y = blockHeight - i / blockWidth - 1 + yOffset;
                tiles.Add(tileContainer.PlaceTile(startXTile + x, y, tile - 1));
            }
        }

        List<Enemy> enemies = new List<Enemy>();

        for (int i = 0; i < block.spawnpoints.Length; i++)
        {
            SpawnPoint spawn = block.spawnpoints[i];
            Enemy e;
            // A positive value selects enemies[value - 1]; zero or less picks a random entry from
            // randomEnemies.
            if (spawn.value > 0)
                e = tileContainer.enemies[spawn.value - 1];
            else
                e = tileContainer.randomEnemies[UnityEngine.Random.Range(0, tileContainer.randomEnemies.Length)];
            enemies.Add(tileContainer.Place(startXTile + spawn.xcoord, spawn.ycord + yOffset, e, -1f) as Enemy);
        }

        List<Scenery> scenery = new List<Scenery>();
        for (int i = 0; i < block.terrainPoints.Length; i++)
        {
            SpawnPoint spawn = block.terrainPoints[i];
            // Scenery sits one row above its spawn point, and its value indexes scenery directly,
            // with no minus one.
            scenery.Add(tileContainer.Place(startXTile + spawn.xcoord, spawn.ycord + 1 + yOffset, tileContainer.scenery[spawn.value], 1f) as Scenery);
        }

        // Adds pad rows of padding tiles beneath the block, from yOffset - 1 down to yOffset -
        // pad, across its full width.
        for (int j = 1; j <= pad; j++)
        {
            for (int i = 0; i < blockWidth; i++)
            {
                tiles.Add(tileContainer.PlaceTile(startXTile + i, yOffset - j, tileContainer.padding));
            }
        }

        LoadedBlock loadedBlock = new LoadedBlock(tiles.ToArray(), scenery.ToArray(), enemies.ToArray(),
                                currentWidth, currentWidth + block.width, block.difficulty, yOffset * Tile.TILE_SIZE);
        loadedBlock.Disable();
        return loadedBlock;

    }



    public LevelBlock GetRandom(List<LevelBlock> blocks)
    {

        return blocks[UnityEngine.Random.Range(0, blocks.Count)];
    }

    /// <summary>
    /// Retries until it draws a block whose mapName differs from name, removing each matching draw
    /// from the caller's list. A lone matching entry is returned with a warning.
    /// </summary>
    public LevelBlock GetRandom(List<LevelBlock> blocks, string name)
    {
        int index = UnityEngine.Random.Range(0, blocks.Count);
        if (blocks.Count == 1 && name == blocks[index].mapName)
        {
            Debug.LogWarning("Forced to use map " + name + " twice in a row");
            return blocks[index];

        }
        while (blocks.Count > 1 && name == blocks[index].mapName)
        {
            blocks.RemoveAt(index);
            index = UnityEngine.Random.Range(0, blocks.Count);
        }
        return blocks[index];
    }


    /// <summary>
    /// The do-while places at least one block even if currentWidth already meets width, so the
    /// level can end wider than width.
    /// </summary>
    public LevelBlock FillRandom(int width, int height, List<LoadedBlock> loadedBlocks)
    {
        LevelBlock block;
        do
        {
            block = GetRandom(tileContainer.loader.GetByEntryHeight(height));
            loadedBlocks.Add(LoadBlock(block));
            currentWidth += block.width;
            height = block.exitHeight;

        } while (currentWidth < width);
        return block;
    }

    public LevelBlock LoadEntry(List<LoadedBlock> loadedBlocks)
    {
        Instantiate(levelStart, new Vector3(0, 0, 0), new Quaternion());
        LevelBlock block = (startBiome) ? tileContainer.loader.startBiomeBlock : tileContainer.loader.startLevelBlock;
        loadedBlocks.Add(LoadBlock(block));
        currentWidth += block.width;
        return block;
    }

    /// <summary>
    /// If the exit height already matches the end block's entry height, no bridge blocks are added
    /// before the end block.
    /// </summary>
    public LevelBlock LoadExit(LevelBlock block, List<LoadedBlock> loadedBlocks)
    {
        LevelBlock endBlock = (endBiome) ? tileContainer.loader.endBiomeBlock : tileContainer.loader.endLevelBlock;

        while (block.exitHeight != endBlock.entryHeight)
        {

            block = GetRandom(tileContainer.loader.Search(block.exitHeight, endBlock.entryHeight));
            loadedBlocks.Add(LoadBlock(block));
            currentWidth += block.width;
        }

        loadedBlocks.Add(LoadBlock(endBlock));
        currentWidth += endBlock.width;
        return endBlock;

    }


}
