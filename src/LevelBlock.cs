using System.Xml;

/// <summary>
/// The data of one map in the level file. width and height are in block units of 20 by 11 tiles;
/// index is the map's place among the file's maps, where LoadBlock finds its tiles.
/// </summary>
public class LevelBlock
{
	public int index;
	public string mapName;
	public int difficulty;
	public int width, height;
	public int entryHeight, exitHeight;
	public SpawnPoint[] spawnpoints;
	public SpawnPoint[] terrainPoints;

	public LevelBlock(XmlNode map, int _index)
	{
		index = _index;
		mapName = map.Attributes["name"].Value;
		difficulty = int.Parse(map.Attributes["difficulty"].Value);
		width = int.Parse(map.Attributes["width"].Value);
		height = int.Parse(map.Attributes["height"].Value);
		entryHeight = int.Parse(map.Attributes["entry"].Value);
		exitHeight = int.Parse(map.Attributes["exit"].Value);
		spawnpoints = ReadPoints(map.SelectNodes("spawn"));
		terrainPoints = ReadPoints(map.SelectNodes("terrain"));
	}

	private static SpawnPoint[] ReadPoints(XmlNodeList nodes)
	{
		SpawnPoint[] points = new SpawnPoint[nodes.Count];
		for(int i = 0; i < nodes.Count; i++)
		{
			points[i] = new SpawnPoint(nodes[i]);
		}
		return points;
	}
}
