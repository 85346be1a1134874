/*
 * Serializable pairing of a background layer object with its scroll factor.
 */
using UnityEngine;

[System.Serializable]
public struct BackgroundLayer{
	public GameObject layer;
	public float scrollFactor;
}
