/*
 * Added to an object that a carried copy replaces: its collider goes off, it shrinks away over a
 * second and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class dissolve : MonoBehaviour {
	IEnumerator Start() {
		if(collider) {
			collider.enabled = false;
		}
		Vector3 size = transform.localScale;
		for(float t = 0; t < 1; t += Time.deltaTime) {
			transform.localScale = size * (1 - t);
			yield return null;
		}
		Destroy(gameObject);
	}
}
