/*
 * Destroys its object despawnTime seconds after Start, one second by default.
 */
using UnityEngine;

public class Despawn : MonoBehaviour {
	public float despawnTime = 1.0f;
	// Use this for initialization
	void Start () {
		Destroy(gameObject, despawnTime);
	}
}
