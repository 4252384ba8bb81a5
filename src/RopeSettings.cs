/*
 * The yeti's tongue: ropeEnd is its tip (a GameObject with a Rigidbody). Enable shows the rope
 * (every renderer under this object) and sets isActive; Disable hides it and clears isActive.
 */
using UnityEngine;

public class RopeSettings : MonoBehaviour {
	public GameObject ropeEnd;
	public bool isActive;

	public void Enable() {
		Show(true);
	}

	public void Disable() {
		Show(false);
	}

	void Show(bool on) {
		isActive = on;
		foreach(Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = on;
		}
	}
}
