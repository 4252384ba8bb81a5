/*
 * Sits on a person's renderer; isVisible says whether the main camera sees it.
 */
using UnityEngine;

public class checkVisible : MonoBehaviour {
	public bool isVisible;

	void OnBecameVisible() {
		isVisible = true;
	}

	void OnBecameInvisible() {
		isVisible = false;
	}
}
