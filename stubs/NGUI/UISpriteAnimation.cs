// Stand-in for NGUI's UISpriteAnimation: headless, so restarting the animation (Reset) has nothing to do.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour {
	public void Reset () { }
}
