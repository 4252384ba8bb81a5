/*
 * Declares shared pathfinding types: enums for connections, debug drawing, heuristics, path states
 * and thread counts. It also declares callback delegates for paths, nodes, graphs and scans, and
 * interfaces that graphs implement for funnel corridors, navmesh data, linecasts and area updates.
 */
using UnityEngine;
using System.Collections.Generic;

using Pathfinding;

public enum ConnectionType
{
    Connection = 0,
    ModifyNode = 1
}

/// <summary>
/// Given a path and the current position, returns an array of points.
/// </summary>
public delegate Vector3[] GetNextTargetDelegate(Path p, Vector3 currentPosition);

public enum GraphDebugMode
{
    /// <summary>
    /// G, H and F are the usual A* costs: cost so far, heuristic estimate to the goal, and their
    /// sum.
    /// </summary>
    Areas = 0,
    G = 1,
    H = 2,
    F = 3,
    Penalty = 4,
    Connections = 5,
    Tags = 6
}

public enum Heuristic
{
    Manhattan = 0,
    DiagonalManhattan = 1,
    Euclidean = 2,
    None = 3
}

public interface IFunnelGraph
{
    /// <summary>
    /// Takes the path nodes from sIndex to eIndex along with left and right lists of points.
    /// </summary>
    void BuildFunnelCorridor(List<Node> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);
    void AddPortal(Node n1, Node n2, List<Vector3> left, List<Vector3> right);
}

public delegate void NodeDelegate(Node node);
public delegate void OnGraphDelegate(NavGraph graph);
public delegate void OnPathDelegate(Path p);
public delegate void OnScanDelegate(AstarPath script);
public delegate void OnVoidDelegate();

public enum PathCompleteState
{
    NotCalculated = 0,
    Error = 1,
    Complete = 2,
    Partial = 3
}

public enum PathLog
{
    None = 0,
    Normal = 1,
    Heavy = 2,
    InGame = 3,
    OnlyErrors = 4
}

public enum PathState
{
    Created = 0,
    PathQueue = 1,
    Processing = 2,
    ReturnQueue = 3,
    Returned = 4
}

public enum ThreadCount
{
    /// <summary>
    /// Apart from Automatic, each value equals its thread count, so casting to int gives the
    /// number.
    /// </summary>
    Automatic = -1,
    None = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Seven = 7,
    Eight = 8
}

namespace Pathfinding
{
    public enum ColliderType
    {
        Sphere = 0,
        Capsule = 1,
        Ray = 2
    }

    public interface INavmesh
    {
        Int3[] vertices { get; set; }
        BBTree bbTree { get; set; }
    }

    public interface IRaycastableGraph
    {
        bool Linecast(Vector3 start, Vector3 end);
        bool Linecast(Vector3 start, Vector3 end, Node hint);
        bool Linecast(Vector3 start, Vector3 end, Node hint, out GraphHitInfo hit);
    }

    public interface IUpdatableGraph
    {
        void UpdateArea(GraphUpdateObject o);
    }

    public enum NumNeighbours
    {
        Four = 0,
        Eight = 1
    }

    public enum RayDirection
    {
        Up = 0,
        Down = 1,
        Both = 2
    }
}
