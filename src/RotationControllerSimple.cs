/*
 * Each physics step rotates the object around the Pivot-tagged object, by the raw horizontal input
 * times vel degrees, about the downward axis.
 */
using System.Xml.Serialization;
using UnityEngine;

public class RotationControllerSimple : MonoBehaviour {
	
	private Transform goTransform;		
	private Transform pivotTransform;	

	public float vel = 2.0f;
	
	void Awake () {
		goTransform = GetComponent<Transform>();	
		pivotTransform = GameObject.FindWithTag("Pivot").GetComponent<Transform>();
	}
	
	void FixedUpdate (){	
		goTransform.RotateAround(pivotTransform.position, Vector3.down, (Input.GetAxisRaw ("Horizontal")*vel));  	
	}
	
}
