/*
 * Debug overlay canvas that is shown only in debug builds. AddLabel spawns a text label at a given
 * position and parents it to the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugDisplay : MonoBehaviour {
	Canvas canvas;
	public Text labelPrefab;

	void Start() {
		// enable by default in editor/debug
		canvas = GetComponent<Canvas>();
		canvas.enabled = Debug.isDebugBuild;
	}

	void Update() {
	}

	public void AddLabel(Vector2 position, string text) {
		var newLabel = Instantiate(labelPrefab, new Vector3(position.x, position.y, -5), new Quaternion()) as Text;
		newLabel.transform.SetParent(transform);
		newLabel.text = text;
	}

}
