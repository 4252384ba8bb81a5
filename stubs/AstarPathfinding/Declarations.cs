// Stand-in for A* Pathfinding's graph types: empty, named only by the interfaces and delegates in src/Pathfinding.
namespace Pathfinding {
	public class Node {}
	public class NavGraph {}
	public struct Int3 {}
	public class BBTree {}
	public struct GraphHitInfo {}
	public class GraphUpdateObject {}
	public class AstarSerializer {}
}

public class AstarPath {}
