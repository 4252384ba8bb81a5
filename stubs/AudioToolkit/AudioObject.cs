// Stand-in for Audio Toolkit's AudioObject: one playing sound (with its AudioSource); when its time is up its object goes.
using UnityEngine;

public class AudioObject : MonoBehaviour {
	public string audioID, category;
	public float volume, endTime;

	void Update () {
		if (Time.time < endTime) return;
		Destroy(gameObject);
		AudioController.Ended(this);
	}
}
