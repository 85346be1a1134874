/*
 * Registers this light with CaveLight as soon as it awakes.
 */
using UnityEngine;

public class FireLight : PixelLight {
	public void Awake () {
		CaveLight.AddFire(this);
	}
}
