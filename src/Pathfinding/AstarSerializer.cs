/*
 * Interfaces for saving and loading settings through an AstarSerializer. Graphs also save and load
 * node arrays and create a node array of a given length, while graph editors take their target
 * graph as an argument.
 */
using UnityEngine;

//Pathfinding
using Pathfinding;



namespace Pathfinding
{
    public interface ISerializableObject
    {
        void SerializeSettings(AstarSerializer serializer);
        void DeSerializeSettings(AstarSerializer serializer);
    }

    public interface ISerializableGraph : ISerializableObject
    {
        void SerializeNodes(Node[] nodes, AstarSerializer serializer);
        void DeSerializeNodes(Node[] nodes, AstarSerializer serializer);
        Node[] CreateNodes(int num);
    }

    public interface ISerializableGraphEditor
    {
        void SerializeSettings(NavGraph target, AstarSerializer serializer);
        void DeSerializeSettings(NavGraph target, AstarSerializer serializer);
    }
}
