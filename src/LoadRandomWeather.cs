/*
 * Picks at most one weather at start from a single random draw, with the chances stacking: the
 * defaults give rain up to 0.2, snow up to 0.4 and wind up to 0.5.
 */
using UnityEngine;

public class LoadRandomWeather : MonoBehaviour {

	public float rainChance = 0.2f;
	public float snowChance = 0.2f;
	public float windChance = 0.1f;


	// Use this for initialization
	void Start () {
		float rand = Random.value;

		if (rand <= rainChance) {
			WeatherManager.setWeatherRain ();
		} else if (rand <= rainChance + snowChance) {
			WeatherManager.setWeatherSnow ();
		} else if (rand <= rainChance + snowChance + windChance) {
			WeatherManager.setWeatherWind ();
		}
	}
}
