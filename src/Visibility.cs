/*
 * Declares the Visibility enum with four values, Dynamic at 0 through None at 3.
 */
using UnityEngine;

public enum Visibility
{
    Dynamic,
    Static,
    Always,
    None
}
