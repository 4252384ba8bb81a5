/*
 * Declares the interface for path modifiers, each stating which kinds of path data it reads and
 * writes.
 */
using System;
using UnityEngine;
using Pathfinding;

namespace Pathfinding
{
    public interface IPathModifier
    {
        int Priority { get; set; }
        ModifierData input { get; }
        ModifierData output { get; }
        void ApplyOriginal(Path p);
        void Apply(Path p, ModifierData source);
        void PreProcess(Path p);
    }

    [Flags]
    public enum ModifierData
    {
        /// <summary>
        /// These are combined flags: Nodes is 1|2, Vector is 4|8, and All, -1, sets every bit.
        /// </summary>
        All = -1,
        StrictNodePath = 1,
        NodePath = 2,
        StrictVectorPath = 4,
        VectorPath = 8,
        Original = 16,
        None = 0,
        Nodes = 3,
        Vector = 12
    }
}
