/*
 * Removes itself at start about half the time, from one random draw.
 */
using UnityEngine;

public class raven : Scenery {

	void Start () {
		if (Random.value > 0.5)
		{
			Destroy(this.gameObject);
		}
	}
	
	void Update () {
	
	}
}
