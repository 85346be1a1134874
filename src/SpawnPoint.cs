using System.Xml;

/// <summary>
/// A point in a block, in tiles from its bottom-left. For an enemy, value is a 1-based enemy
/// number, or 0 and below for a random one; for terrain, a scenery index.
/// </summary>
public class SpawnPoint
{
	public int xcoord;
	public int ycord;
	public int value;

	public SpawnPoint(XmlNode node)
	{
		xcoord = int.Parse(node.Attributes["x"].Value);
		ycord = int.Parse(node.Attributes["y"].Value);
		value = int.Parse(node.Attributes["value"].Value);
	}
}
