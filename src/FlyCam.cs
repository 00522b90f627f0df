/*
 * Each frame turns the object toward its current waypoint in WaypointCam's static array and moves
 * it forward at a constant speed. When it comes near that waypoint, it targets the next one and
 * wraps to the first after the last. It needs WaypointCam to have filled the array first.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour {
	
	private int currentWaypoint=0;
	public float rotateSpeed=1f;
	public float moveSpeed=10f;
	public float magnitudeMax=10;
	void Update(){
		if(WaypointCam.waypoints.Length>0)	{
			// InverseTransformPoint applies this object's scale, so this magnitude is the world
			// distance divided by a uniform scale.
			Vector3 relativePos = transform.InverseTransformPoint(WaypointCam.waypoints[currentWaypoint].position);
			
			Vector3 point = WaypointCam.waypoints[currentWaypoint].position;
			var rotation = Quaternion.LookRotation(point - transform.position);
			// Slerp covers only the fraction deltaTime * rotateSpeed of the remaining turn each
			// frame, so the turn eases in rather than snapping.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
			
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			// Motion follows the current facing, not a straight line to the point, so the path
			// curves while the turn catches up.
			transform.position += forward*moveSpeed*Time.deltaTime;
			
			// With magnitudeMax 10, the target advances once the waypoint is under 10 local units
			// away.
			if(relativePos.magnitude<magnitudeMax)	{
				currentWaypoint++;
				if(currentWaypoint>=WaypointCam.waypoints.Length)
					currentWaypoint=0;
			}

		}
	}
}
