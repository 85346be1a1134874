/*
 * Spawns prefab copies at start, rolling independently for each offset against chance; the editor
 * draws every candidate position.
 */
using UnityEngine;

public class RavenSpawner : MonoBehaviour {

    public GameObject prefab;
    public Vector3[] offsets;

    public float chance = 0.4f;

	// Use this for initialization
	void Start () {
        for (int i = 0; i < offsets.Length; i++) {
            // Each offset gets its own roll; with chance 0.4 and five offsets, two spawn on
            // average.
            if (Random.value <= chance) {
                Instantiate(prefab,transform.position+offsets[i],transform.rotation);
            }
        }
    }

    public void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        for (int i = 0; i < offsets.Length; i++) {
            Gizmos.DrawCube(transform.position + offsets[i],new Vector3(5f,5f,5f));
        }
    }

}
