/*
 * Moves the arrow image steadily downward and wraps it back to its starting height after every 5
 * units of travel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueArrow : MonoBehaviour {

	public Image arrow;
	public float speed;
	private float timer;
	private Vector3 position;
	private float initialPositionY;
	// Use this for initialization
	void Start () {
		initialPositionY = arrow.transform.position[1];
		position = arrow.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		position[1] -= initialPositionY;
		// C# % keeps the sign of the left operand, so the offset stays in (-5, 0].
		position[1] = ((position[1] + (Time.deltaTime*-speed)) % 5) + initialPositionY;
		arrow.transform.position = position;
	}
}
