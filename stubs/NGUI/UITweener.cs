// Stand-in for NGUI's UITweener: runs for `duration` seconds of game time from when it is enabled, then disables itself and calls onFinished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public System.Action<UITweener> onFinished;
	float start;

	void OnEnable () {
		start = Time.time;
	}

	void Update () {
		float f = Mathf.Clamp01((Time.time - start) / duration);
		Sample(f);
		if (f < 1f) return;
		enabled = false;
		if (onFinished != null) onFinished(this);
	}

	protected abstract void Sample (float factor);
}
