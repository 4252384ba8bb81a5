// Stand-in for NGUI's UISpriteAnimation: cycles its UISprite's spriteName through `frames`, `framesPerSecond` a second.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour {
	public string[] frames = new string[0];
	public float framesPerSecond = 30f;
	float start;

	public void Reset () {
		start = Time.time;
	}

	void Update () {
		if (frames.Length > 0)
			GetComponent<UISprite>().spriteName = frames[(int)((Time.time - start) * framesPerSecond) % frames.Length];
	}
}
