/*
 * Declares the HullType enum with two values, FastHull at 0 and LegacyHull at 1.
 */
using UnityEngine;

public enum HullType
{
	FastHull,
	LegacyHull
}
