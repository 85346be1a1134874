/*
 * Persistent singleton that reports game events through an analytics component on the same
 * GameObject. Awake keeps the first instance across scene loads and destroys later duplicates, so
 * the static googleAnalytics reference is set once. Each static send method checks allowAnalytics,
 * builds an event or transaction hit from level, time, gold, food, tiles or party values, logs it
 * and returns whether it sent anything. StaticSetAnalytics toggles reporting and stores the choice
 * in PlayerPrefs under AllowData.
 */
using UnityEngine;
using System;

public class MyAnalytics : MonoBehaviour {
	public static MyAnalytics current;

	public static GoogleAnalyticsV3 googleAnalytics;

	public static bool allowAnalytics = true;

	/// <summary>
	/// Slot indices for the custom dimension and the metrics attached to hits; each metric uses its
	/// own slot.
	/// </summary>
	const int LEVEL_DIMENSION = 1;
	const int GOLD_METRIC = 1;
	const int FOOD_METRIC = 2;
	const int TIME_METRIC = 3;
	const int PARTY_METRIC = 4;
    const int TILES_Metric = 5;


	void Awake() {
		if (current == null) {
			current = this;
			googleAnalytics = GetComponent<GoogleAnalyticsV3>();
			DontDestroyOnLoad(gameObject);
		} else {
			// DestroyImmediate removes the duplicate at once instead of at the end of the frame.
			DestroyImmediate(gameObject);
		}
	}



	/// <summary>
	/// level indexes Overworld.Levels to name the event action.
	/// </summary>
	public static bool SendParty(int level) {
		if (allowAnalytics) {
			EventHitBuilder builder = new EventHitBuilder();
			builder.SetEventCategory("Load");
			builder.SetEventAction(Overworld.Levels[level]);
			// The party is packed into three digits from a copy, as GetPartyInt sorts what it gets.
			builder.SetCustomMetric(PARTY_METRIC, GetPartyInt((int[])GameStatsManager.getPartyIndex().Clone()).ToString());
			googleAnalytics.LogEvent(builder);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Time is sent as whole seconds since level load, rounded by Convert.ToInt64; for example,
	/// 12.6 becomes 13.
	/// </summary>
	public static bool SendDeath() {
		if (allowAnalytics) {

			EventHitBuilder builder = new EventHitBuilder();
			builder.SetEventCategory("End");
			builder.SetEventAction("Death");
			builder.SetCustomDimension(LEVEL_DIMENSION, Application.loadedLevelName);
			builder.SetCustomMetric(TIME_METRIC, Convert.ToInt64(Time.timeSinceLevelLoad).ToString());
			builder.SetCustomMetric(GOLD_METRIC, PartyManager.GetGold().ToString());
			builder.SetCustomMetric(FOOD_METRIC, PartyManager.GetFood().ToString());
			builder.SetCustomMetric(TILES_Metric, PartyManager.GetTiles().ToString());
			googleAnalytics.LogEvent(builder);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Sends the same payload as SendDeath, tagged Complete instead of Death.
	/// </summary>
	public static bool SendEndLevel() {
		if (allowAnalytics) {
			EventHitBuilder builder = new EventHitBuilder();
			builder.SetEventCategory("End");
			builder.SetEventAction("Complete");
			builder.SetCustomDimension(LEVEL_DIMENSION, Application.loadedLevelName);
			builder.SetCustomMetric(TIME_METRIC, Convert.ToInt64(Time.timeSinceLevelLoad).ToString());
			builder.SetCustomMetric(GOLD_METRIC, PartyManager.GetGold().ToString());
			builder.SetCustomMetric(FOOD_METRIC, PartyManager.GetFood().ToString());
			builder.SetCustomMetric(TILES_Metric, PartyManager.GetTiles().ToString());
			googleAnalytics.LogEvent(builder);
			return true;
		}
		return false;
	}
	/// <summary>
	/// The transaction ID joins the upgrade text with its current Index, and the revenue is the
	/// cost at that Index.
	/// </summary>
	public static bool BuyUpgrade(town.Buyable upgrade) {
		if (allowAnalytics) {
			TransactionHitBuilder builder = new TransactionHitBuilder();
			builder.SetTransactionID(upgrade.Upgradetext+upgrade.Index);
			builder.SetAffiliation("Blacksmith");
			builder.SetRevenue(upgrade.UpgradeCost[upgrade.Index]);
			googleAnalytics.LogTransaction(builder);
			return true;
		}
		return false;
	}



	/// <summary>
	/// Writes 1 or 0 under AllowData and enables or disables the analytics component, which Awake
	/// must already have assigned.
	/// </summary>
	public static void StaticSetAnalytics(bool val) {
		allowAnalytics = val;
		googleAnalytics.enabled = val;
		if (allowAnalytics) {
            PlayerPrefs.SetInt("AllowData", 1);
 		} else {
            PlayerPrefs.SetInt("AllowData", 0);
 		}
 	}
 	/// <summary>
 	/// Instance wrapper around StaticSetAnalytics.
 	/// </summary>
 	public void SetAnalytics(bool val) {
		StaticSetAnalytics(val);
 	}

 	/// <summary>
 	/// Sorts the caller's array in place and maps the first three indices to names; the indices
 	/// must be 0 to 5.
 	/// </summary>
 	private static string[] GetPartyString(int[] party) {
 		Array.Sort(party);
 		string[] names = new string[]{"Dwarf","Elf","Warrior","Witch","Valkyrie","Dark Elf"};
 		return new string[]{names[party[0]],names[party[1]],names[party[2]]};
 	}

 	/// <summary>
 	/// Sorts in place, then packs three 0-based indices as 1-based digits: {3,0,2} sorts to {0,2,3}
 	/// and gives 100 + 30 + 4 = 134. An index above 8 would carry into the next digit.
 	/// </summary>
 	private static int GetPartyInt(int[] party) {
 		Array.Sort(party);
 		return (party[0]+1)*100 + (party[1]+1)*10 + (party[2]+1);
 	}

}
