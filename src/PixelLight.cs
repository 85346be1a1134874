/*
 * Holds one light's shader settings and keeps itself in LightManager's list while enabled, so
 * disabling it frees its slot.
 */
using UnityEngine;


public class PixelLight : MonoBehaviour {

	public Vector3 offset;
	public int colorDepth = 4;
	public Color colour = Color.white;
	public float lightRange = 80;
	public float lightIntensity = 0.9f;
	public float noisiness = 0.5f;
	public float specPower = 0.5f;

	void Start () {

	}

	void OnEnable() {
		LightManager.AddLight (this);
	}

	void OnDisable() {
		LightManager.RemoveLight (this);
	}
	
	void Update () {
	
	}
}
