using UnityEngine;

//Floats an icon up and down
public class IconFloat : MonoBehaviour {
    public float magnitude;
    public float speed;

    private Vector3 temp;
    private float timer;
    private float original;

    // Use this for initialization
    void Start () {
        timer = 0;
        original = gameObject.transform.position [1];
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        temp = gameObject.transform.position;
        // Cosine starts at 1, so the icon begins magnitude above its start height and then swings
        // between original - magnitude and original + magnitude.
        temp[1] = (magnitude * (Mathf.Cos(timer*speed))) + original;
        gameObject.transform.position = temp;
	}
}
