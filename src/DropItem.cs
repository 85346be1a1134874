using UnityEngine;

/// <summary>
/// Loot left where something dies: gold worth minGoldDrop..maxGoldDrop (nothing for 0), and food
/// and a rune each by its own chance.
/// </summary>
[System.Serializable]
public class DropItem {
	public Pickup gold;
	public Pickup food;
	public Pickup rune;

	public int minGoldDrop;
	public int maxGoldDrop;
	public float foodChance;
	public float runeChance;

	public void Drop(Vector3 position) {
		// The int Range excludes its maximum, hence the + 1.
		int amount = Random.Range(minGoldDrop, maxGoldDrop + 1);
		if(amount > 0) {
			Pickup coin = Object.Instantiate(gold, position, Quaternion.identity) as Pickup;
			coin.valueGold = amount;
		}
		if(Random.value < foodChance) {
			Object.Instantiate(food, position, Quaternion.identity);
		}
		if(Random.value < runeChance) {
			Object.Instantiate(rune, position, Quaternion.identity);
		}
	}
}
