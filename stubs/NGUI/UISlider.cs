// Stand-in for NGUI's UISlider: a 0..1 value that reports each change to onValueChange.
using UnityEngine;

public class UISlider : MonoBehaviour {
	public Transform thumb;
	public System.Action<float> onValueChange;
	float val = 1f;

	public float sliderValue {
		get { return val; }
		set {
			if (val == value) return;
			val = value;
			if (onValueChange != null) onValueChange(val);
		}
	}
}
