/*
 * Animates the run's gold moving into the bank. After startDelayTime seconds it spawns one coin
 * per frame while gold remains, subtracts the amount each coin's init reports, and shows both
 * running totals.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldXfer : MonoBehaviour {

    public float startDelayTime;
	public GameObject start;
	public GameObject end;
	public PhysicsCoin coin;
	public Text label_goldCollected;
    public Text label_goldTotal;
	
	private int goldCollected;
    private int goldTotal;

    private bool startDelay = true;
	
	
	// Use this for initialization
	void Start () {
		goldCollected = PartyManager.GetGold();
        // goldTotal is only a display copy; addToGoldTotal raises it without touching
        // GameStatsManager.
        goldTotal = GameStatsManager.getGold();
	}
	
	void Update () {
        if (!startDelay)
        {
            if (goldCollected > 0)
            {
                // spit coins out of gold pouch
                PhysicsCoin p = Instantiate(coin, start.transform.position, start.transform.rotation) as PhysicsCoin;
                // Example: if each init reports 10, a pouch of 30 empties over three frames.
                goldCollected -= p.init(this, end.transform, goldCollected);
            }
        }
        else
        {
            startDelayTime -= Time.deltaTime;
            if(startDelayTime <= 0)
            {
                startDelay = false;
            }
        }

        label_goldCollected.text = goldCollected.ToString();
        label_goldTotal.text = goldTotal.ToString();
    }

    public void addToGoldTotal(int add)
    {
        goldTotal += add;
    }
}
