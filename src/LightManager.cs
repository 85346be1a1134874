/*
 * Collects enabled PixelLights in a list and, each frame, copies up to MAX_LIGHTS of them into
 * numbered global shader properties, along with the shared shadow color, a running time value and
 * a noise texture. PixelLights join and leave the list through the static AddLight and
 * RemoveLight. Those go through the static current instance set in Awake, so that instance must
 * exist before any light is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class LightManager : MonoBehaviour {

	public const int MAX_LIGHTS = 5;
	public static LightManager current;

	private List<PixelLight> lightList;
	private float time;

	[HideInInspector]
	public bool loaded = false;

	public bool lighting = false;
	public float speed = 20.0f;
	public Texture noise;

	public static Color ShadowColor {
		get {
			return current.shadowColor;
		}
		set {
			current.shadowColor = value;
		}
	}

	public Color shadowColor = Color.white;



	void Awake(){
		current = this;
		lightList = new List<PixelLight>();
	}

	void Start () {
		Shader.SetGlobalTexture ("_Noise", noise);
	}
	
	// Update is called once per frame
	void Update () {

		Shader.SetGlobalColor ("ShadowColor", shadowColor);

		time += Time.deltaTime;
		Shader.SetGlobalFloat ("timeVal", time * speed);

		if (lighting) {
			// Slots follow list order. With 3 lights, slots 3 and 4 get zero intensity, so values
			// left over from removed lights don't show, and any lights past the fifth get no slot
			// at all.
			for (int i = 0; i < MAX_LIGHTS; i++) {
				if (i < lightList.Count) {
					SetLight (lightList[i], i);
				} else {
					Shader.SetGlobalFloat ("LightIntensity"+i, 0);
				}
			}
		}

	}

	public void OnRenderObject(){	
		// With lighting off, Update fills no slots, so every slot's intensity is zeroed here
		// instead.
		if (!lighting) {
			for (int i = 0; i < MAX_LIGHTS; i++) {
				Shader.SetGlobalFloat ("LightIntensity"+i, 0);
			}			
		}
	}

	public static void AddLight(PixelLight light) {

		if (!current.lightList.Contains (light)) {
			current.lightList.Add (light);
		}
		// The warning is only logged after loading has finished; the light is added either way.
		if ( (current.lightList.Count > MAX_LIGHTS) && current.loaded ) {

			int activeLights = current.lightList.Count;
			Debug.LogWarning(activeLights.ToString() + " active lights, " + MAX_LIGHTS.ToString() + " maximum.");
		}
	}

	public static void RemoveLight(PixelLight light) {

		if (current.lightList.Contains (light)) {
			current.lightList.Remove (light);
		}
	}

	public static void Loaded(){

		if (current) {
			current.loaded = true;

			if (current.lightList.Count > MAX_LIGHTS) {
				int activeLights = current.lightList.Count;
				Debug.LogWarning(activeLights.ToString() + " active lights, " + MAX_LIGHTS.ToString() + " maximum.");
			}

		}

	}

	public void SetLight(PixelLight light, int n){
		Shader.SetGlobalInt ("ColorDepth"+n, light.colorDepth);
		Shader.SetGlobalFloat ("LightRange"+n, light.lightRange);
		Shader.SetGlobalFloat ("LightIntensity"+n, light.lightIntensity);
		Shader.SetGlobalColor ("LightColor"+n, light.colour);
		Shader.SetGlobalFloat ("noisiness"+n, light.noisiness);
		// The shader receives the reciprocal, so the default specPower of 0.5 is sent as 2.
		Shader.SetGlobalFloat ("specPower"+n, 1 / light.specPower);
		Shader.SetGlobalVector ("lightpos"+n, light.transform.position + light.offset);
	}
}
