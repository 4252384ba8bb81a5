// Stand-in for NGUI's UIAnchor: only holds the camera the menu is anchored to.
using UnityEngine;

public class UIAnchor : MonoBehaviour {
	public Camera uiCamera;
}
