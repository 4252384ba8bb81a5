// Stand-in for A* Pathfinding's Path: the points of a found path.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
	public class Path {
		public bool error;
		public List<Vector3> vectorPath;
	}
}
