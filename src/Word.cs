using UnityEngine;

public class Word : MonoBehaviour {
    float timer = 0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Removes itself 0.8 seconds after it appears.
        timer += Time.deltaTime;
        if (timer > 0.8f) {
            Destroy(gameObject); Destroy(this);
        }
	}
}
