/*
 * Fills a static Transform array with this object's Transform and its children's, which FlyCam
 * reads. It fills the array in Awake and again on each gizmo draw, where it also marks each
 * waypoint.
 */
using UnityEngine;

public class WaypointCam : MonoBehaviour {
	public static Transform[] waypoints;
	public Color WaypointsColor=new Color(1f, 0, 0, 1f);
    public bool draw = true;
	
	void Awake () {
		// GetComponentsInChildren puts this object's own Transform first, so the parent also
		// counts as a waypoint.
		waypoints = gameObject.GetComponentsInChildren<Transform>();
	}
	void OnDrawGizmos () {
        if ( !draw )
            return;

        // Gizmo drawing also replaces the shared array, so edits in the editor change the stored
        // waypoints too.
        Transform[] children = gameObject.GetComponentsInChildren<Transform>();
		waypoints = children;
		foreach(Transform t in waypoints)	{
			Gizmos.color = WaypointsColor;
			// Each waypoint gets a solid sphere of radius 1 inside a wire sphere of radius 6.
			Gizmos.DrawSphere(t.position, 1f);
			Gizmos.color = WaypointsColor;
			Gizmos.DrawWireSphere(t.position, 6f);
		}	
	}
}
