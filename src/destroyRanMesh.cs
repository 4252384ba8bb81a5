/*
 * Added to a house's crumble once its animation starts; destroys the crumble when the animation
 * has stopped playing.
 */
using UnityEngine;

public class destroyRanMesh : MonoBehaviour {
	void Update() {
		if(!animation.isPlaying) {
			Destroy(gameObject);
		}
	}
}
