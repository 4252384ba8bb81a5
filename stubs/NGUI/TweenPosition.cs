// Stand-in for NGUI's TweenPosition: moves its object's local position from `from` to `to` over the tween.
using UnityEngine;

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void Sample (float factor) {
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
