// Stand-in for the Unity engine: a navigation agent that drives straight at its destination, headless, nothing is drawn or heard.
namespace UnityEngine {

// Moves over the ground plane (its height stays), facing where it goes, at `speed` units a second unless stopped.
public class NavMeshAgent : Behaviour {
	public float speed = 3.5f;
	Vector3 target;
	bool hasPath, stopped;

	public Vector3 destination {
		set { SetDestination(value); }
	}
	public bool SetDestination (Vector3 target) { this.target = target; hasPath = true; return true; }
	public void Stop (bool stopUpdates) { stopped = true; }
	public void Resume () { stopped = false; }

	internal override void EngineTick () {
		if (!hasPath || stopped) return;
		Vector3 pos = transform.position;
		Vector3 to = new Vector3(target.x - pos.x, 0, target.z - pos.z);
		float step = speed * Time.deltaTime, dist = to.magnitude;
		if (dist < 1e-4f) return;
		transform.rotation = Quaternion.LookRotation(to);
		transform.position = pos + to * (Mathf.Min(step, dist) / dist);
	}
}
}
