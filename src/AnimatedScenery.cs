using UnityEngine;

public class AnimatedScenery : Scenery {
	
	// Use this for initialization
	void Start () {
        Animator a = GetComponent<Animator>();
        // A random offset of up to one second and a speed raised by up to 0.1 keep copies of the
        // same scenery out of step.
        a.SetTime(a.GetTime() + Random.value);
        a.speed = a.speed + 0.1f * Random.value;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
