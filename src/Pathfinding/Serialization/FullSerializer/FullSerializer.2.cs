namespace Pathfinding.Serialization.FullSerializer
{
}
