using UnityEngine;

/// <summary>
/// Marker component, so a block's scenery objects can be found and toggled.
/// </summary>
public class Scenery : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
