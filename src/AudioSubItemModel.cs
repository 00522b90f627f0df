/*
 * Declares two public enums: AudioSubItemType with two values and AudioPickSubItemMode with seven
 * values.
 */
using UnityEngine;

public enum AudioSubItemType
{
    Clip,
    Item
}

public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
}
