/*
 * Holds one hit result as a float scalar plus two Edge values, splitA and splitB.
 */
using UnityEngine;

public struct EdgeHit
{
	public float scalar;
	public Edge splitA, splitB;
}
