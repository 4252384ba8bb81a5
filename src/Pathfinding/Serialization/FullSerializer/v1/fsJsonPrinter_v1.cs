namespace Pathfinding.Serialization.FullSerializer.v1
{
}
