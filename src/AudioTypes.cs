/*
 * Declares shared audio types: a mode enum for picking among sub-items, a two-way sub-item kind,
 * and interfaces that report a base component type or whether an object is the singleton.
 */
using System;

public enum AudioPickSubItemMode
{
    Disabled = 0,
    Random = 1,
    RandomNotSameTwice = 2,
    Sequence = 3,
    SequenceWithRandomStart = 4,
    AllSimultaneously = 5,
    TwoSimultaneously = 6,
    StartLoopSequenceWithFirst = 7
}

public enum AudioSubItemType
{
    Clip = 0,
    Item = 1
}

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}

internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
