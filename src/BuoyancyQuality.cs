/*
 * Declares the BuoyancyQuality enum with four values, from Low at 0 to Custom at 3.
 */
using UnityEngine;

public enum BuoyancyQuality
{
    Low,
    Medium,
    High,
    Custom
}
