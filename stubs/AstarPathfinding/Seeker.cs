// Stand-in for A* Pathfinding's Seeker: with no graph, a path is the straight line from start to end, returned at once.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
	public class Seeker : MonoBehaviour {
		public OnPathDelegate pathCallback;

		// The path goes to callback when one is given, else to pathCallback.
		public void StartPath (Vector3 start, Vector3 end, OnPathDelegate callback = null) {
			Path p = new Path();
			p.vectorPath = new List<Vector3> { start, end };
			OnPathDelegate cb = callback ?? pathCallback;
			if (cb != null) cb(p);
		}
	}
}
