// Replacement for the AutoWayPoint asset script: a waypoint in the scene with its connected neighbours.
using System.Collections.Generic;
using UnityEngine;

public class AutoWayPoint : MonoBehaviour
{
	public List<AutoWayPoint> connected = new List<AutoWayPoint>();

	public static AutoWayPoint FindClosest(Vector3 pos)
	{
		AutoWayPoint closest = null;
		float best = float.MaxValue;
		foreach (AutoWayPoint point in FindObjectsOfType(typeof(AutoWayPoint)))
		{
			float distance = Vector3.Distance(point.transform.position, pos);
			if (distance < best)
			{
				best = distance;
				closest = point;
			}
		}
		return closest;
	}
}
