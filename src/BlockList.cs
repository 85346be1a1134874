using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The blocks of Resources/Levels/filename.xml, read in Awake so they are ready for BlockLoader's
/// Start. Each map's kind is start, startBiome, end, endBiome or middle; the searches by height
/// and difficulty cover only middle blocks, and each returns a new list the caller may change.
/// </summary>
public class BlockList : MonoBehaviour
{
	public string filename = "Blocks";

	[HideInInspector]
	public LevelBlock startLevelBlock, startBiomeBlock, endLevelBlock, endBiomeBlock;
	private List<LevelBlock> middleBlocks = new List<LevelBlock>();
	private List<LevelBlock> allBlocks = new List<LevelBlock>();

	void Awake()
	{
		XmlDocument xdoc = new XmlDocument();
		xdoc.XmlResolver = null;
		TextAsset asset = Resources.Load("Levels/" + filename) as TextAsset;
		xdoc.LoadXml(asset.text);
		XmlNodeList maps = xdoc["root"]["maps"].ChildNodes;
		for(int i = 0; i < maps.Count; i++)
		{
			LevelBlock block = new LevelBlock(maps[i], i);
			allBlocks.Add(block);
			switch(maps[i].Attributes["kind"].Value)
			{
			case "start": startLevelBlock = block; break;
			case "startBiome": startBiomeBlock = block; break;
			case "end": endLevelBlock = block; break;
			case "endBiome": endBiomeBlock = block; break;
			default: middleBlocks.Add(block); break;
			}
		}
	}

	public List<LevelBlock> GetByEntryHeight(int height)
	{
		return middleBlocks.FindAll(b => b.entryHeight == height);
	}

	/// <summary>
	/// Blocks entered at from that exit at to; if there are none, every block entered at from.
	/// </summary>
	public List<LevelBlock> Search(int from, int to)
	{
		List<LevelBlock> entered = GetByEntryHeight(from);
		List<LevelBlock> found = entered.FindAll(b => b.exitHeight == to);
		return (found.Count > 0) ? found : entered;
	}

	/// <summary>
	/// A null exit accepts any exit height.
	/// </summary>
	public List<LevelBlock> SearchByDifficulty(int entry, int difficulty, int maxWidth, int? exit = null)
	{
		return middleBlocks.FindAll(b => b.entryHeight == entry && b.difficulty == difficulty
			&& b.width <= maxWidth && (exit == null || b.exitHeight == exit));
	}

	/// <summary>
	/// Searches blocks of every kind; null when no map has that name.
	/// </summary>
	public LevelBlock GetByName(string name)
	{
		return allBlocks.Find(b => b.mapName == name);
	}
}
