/*
 * Shakes the camera it sits on. While Shaking, each frame turns the camera by a random offset of up
 * to the current strength (in radians) after taking back the last one; the strength starts at
 * DoShake's first argument and falls by the second each frame until it is gone.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	public bool Shaking;
	private float strength;
	private float decay;
	private Quaternion offset = Quaternion.identity;

	public void DoShake() {
		DoShake(.3f, .02f);
	}

	public void DoShake(float intensity, float decrease) {
		strength = intensity;
		decay = decrease;
		Shaking = true;
	}

	void LateUpdate() {
		transform.rotation = transform.rotation * Quaternion.Inverse(offset);
		offset = Quaternion.identity;
		if(!Shaking) {
			return;
		}
		if(strength <= 0) {
			Shaking = false;
			return;
		}
		offset = Quaternion.Euler(Random.insideUnitSphere * strength * Mathf.Rad2Deg);
		transform.rotation = transform.rotation * offset;
		strength -= decay;
	}
}
