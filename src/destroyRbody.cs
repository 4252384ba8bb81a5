/*
 * Added to debris that a blast or a collapse frees. Five seconds later, once the piece has come to
 * rest, it removes the object's Rigidbody, so the piece lies still and later blasts leave it alone,
 * then removes itself.
 */
using UnityEngine;
using System.Collections;

public class destroyRbody : MonoBehaviour {
	IEnumerator Start() {
		yield return new WaitForSeconds(5);
		while(rigidbody.velocity.sqrMagnitude > 0.01f) {
			yield return null;
		}
		Destroy(rigidbody);
		Destroy(this);
	}
}
