/*
 * Declares the Brightness enum with two values, Fog at 0 and None at 1.
 */
using UnityEngine;

public enum Brightness
{
    Fog,
    None
}
