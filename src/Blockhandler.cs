/*
 * Keeps only the blocks around the player enabled. Setup passes the array to the listeners, finds
 * the block that holds the player, and enables that block and its two neighbours. Update then
 * moves this three-block window one block at a time as the player crosses a block boundary. When
 * doNotHide is set, every block is enabled at setup and none is ever hidden.
 */
using UnityEngine;

public class Blockhandler : MonoBehaviour
{
    public bool doNotHide;
    public PostLoader[] listeners;
    public LoadedBlock[] loadedBlocks;
    private int currentIndex = 0;

    public LoadedBlock CurrentBlock
    {
        get
        {
            // The clamp means an index of -1 from FindBlock still yields the first block.
            return loadedBlocks[Mathf.Clamp(currentIndex, 0, loadedBlocks.Length - 1)];

        }
    }

    public LoadedBlock EndBlock
    {
        get
        {
            return loadedBlocks[loadedBlocks.Length - 1];

        }
    }

    public LoadedBlock StartBlock
    {
        get
        {
            return loadedBlocks[0];

        }
    }

    public void Setup(LoadedBlock[] blocks)
    {
        loadedBlocks = blocks;
        //Turn on delegate passing functions
        foreach (PostLoader listener in listeners)
        {
            if (listener != null)
            {
                listener.PostLoad(loadedBlocks);
            }
        }
        EnablAllBlocks();

        currentIndex = FindBlock(PartyManager.GetPlayerPosition().x);

        LightManager.Loaded();

        Enbable(currentIndex);
        Enbable(currentIndex + 1);
        Enbable(currentIndex - 1);
    }

    void Update()
    {
        float xPos = PartyManager.GetPlayerPosition().x;
        // Bounds are in block units; multiplying by 20 and by TILE_SIZE gives world x. For
        // example, maxX 3 with a tile size of 1 puts the edge at x = 60.
        if (xPos > CurrentBlock.maxX * Tile.TILE_SIZE * 20f)
        {
            if (currentIndex < loadedBlocks.Length - 1)
            {
                ShiftUp();
            }
        }
        else if (xPos < CurrentBlock.minX * Tile.TILE_SIZE * 20f)
        {
            // No shift before the first block.
            if (currentIndex > 0)
            {
                ShiftDown();
            }
        }
    }

    private void ShiftUp()
    {
        // Hides the trailing block, advances, then enables the next one ahead, so the window stays
        // at current - 1 to current + 1.
        Disable(currentIndex - 1);
        currentIndex++;
        Enbable(currentIndex + 1);
        CameraControl.SetMinY(CurrentBlock.minY);

    }

    private void ShiftDown()
    {
        Disable(currentIndex + 1);
        currentIndex--;
        Enbable(currentIndex - 1);
        CameraControl.SetMinY(CurrentBlock.minY);
    }

    private void DisableAllblocks()
    {
        for (int i = 0; i < loadedBlocks.Length; i++)
        {
            if (!doNotHide)
            {
                loadedBlocks[i].Disable();
            }
        }
    }

    private void EnablAllBlocks()
    {
        for (int i = 0; i < loadedBlocks.Length; i++)
        {
            if (doNotHide)
            {
                loadedBlocks[i].Enable();
            }
        }
    }


    private int FindBlock(float xPos)
    {
        for (int i = 0; i < loadedBlocks.Length; i++)
        {
            if (xPos < loadedBlocks[i].maxX * Tile.TILE_SIZE * 20f)
                return i;
        }
        Debug.LogError("beyond current blocks");
        return -1;
    }

    public void Enbable(int i)
    {
        // Indices out of range are ignored, so callers may pass current ± 1 at either end of the
        // array.
        if (0 <= i && i < loadedBlocks.Length)
        {
            loadedBlocks[i].Enable();
        }
    }

    public void Disable(int i)
    {
        if (0 <= i && i < loadedBlocks.Length && !doNotHide)
        {
            loadedBlocks[i].Disable();

        }
    }




}
