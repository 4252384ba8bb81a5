/*
 * Shows where a throw will go: Draw lays the flight path from start with the given velocity under
 * GameLogic.globalGravity onto the LineRenderer on this object, one point every timeStep seconds.
 * Hide hides the line.
 */
using UnityEngine;

public class ThrowArc : MonoBehaviour {
	public int points = 30;
	public float timeStep = 0.1f;

	public void Draw(Vector3 velocity, Vector3 start) {
		LineRenderer line = GetComponent<LineRenderer>();
		line.SetVertexCount(points);
		for(int i = 0; i < points; i++) {
			float t = i * timeStep;
			line.SetPosition(i, start + velocity * t + GameLogic.globalGravity * (0.5f * t * t));
		}
		line.enabled = true;
	}

	public void Hide() {
		GetComponent<LineRenderer>().enabled = false;
	}
}
