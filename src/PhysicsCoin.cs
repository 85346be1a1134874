/*
 * Moves a coin toward a target and credits its GoldXfer parent with the coin's value on arrival.
 * The coin is worth one of several denominations. init must run before Start, because Start needs
 * the target.
 */
using UnityEngine;

public class PhysicsCoin : MonoBehaviour {

    public Pickup[] denominations;
    private SpriteRenderer spr;
    private Transform target;
    private GoldXfer parent;
    private Quaternion targetDirection;
    private Quaternion rotation;
    private float speed;
    private int value;
    public int minSpeed = 10;
    public int maxSpeed = 15;
    public float smooth = 1.0f;

    public int init(GoldXfer _parent, Transform _target, int goldRemaining){
        target = _target; 
        parent = _parent;
        spr = gameObject.GetComponent<SpriteRenderer>();
        bool continuing = true;
        int i=0;
        // At each step the coin moves on to the next denomination with even odds. If that
        // denomination is worth more than goldRemaining, it falls back to the previous one and
        // stops. With values 1, 5 and 10 and 7 gold left, the coin ends up worth 1 or 5.
        for(; continuing && i < denominations.Length; i++){
            spr.sprite = denominations[i].GetComponent<SpriteRenderer>().sprite;
            continuing = Random.value < 0.5f;
            if (goldRemaining < denominations[i].valueGold){
                i--;
                spr.sprite = denominations[i].GetComponent<SpriteRenderer>().sprite;
                continuing = false;
            }
        }
        value = denominations[i - 1].valueGold;
        return value;
    }
	// Use this for initialization
	void Start () {       
        targetDirection = Quaternion.LookRotation(target.position - transform.position);
        rotation = targetDirection * Quaternion.Euler(new Vector3(Random.Range(-90, 90), 0, 0));
        // The integer Range excludes its maximum, so with the defaults the speed is 10 to 14.
        speed = Random.Range(minSpeed, maxSpeed);
	}
	
	// Update is called once per frame
	void Update () {
        targetDirection = Quaternion.LookRotation(target.position - transform.position);
        rotation = Quaternion.Slerp(rotation, targetDirection, Time.deltaTime * smooth);
        Vector2 direction = rotation * Vector3.forward;
        transform.Translate(direction * Time.deltaTime * speed);
        if (Vector2.Distance(target.position, transform.position) < 15){
            parent.addToGoldTotal(value);
            Destroy(gameObject);
        }
	}
}
