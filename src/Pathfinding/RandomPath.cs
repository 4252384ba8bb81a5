using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
}
