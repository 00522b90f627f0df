/*
 * Fades out and removes a projectile once it lands on ground, dirt or terrain, judged by tag
 * prefix; the iTween fade's completion callback destroys the object.
 */
using System.Xml.Serialization;
using UnityEngine;

public class ProjectileCleanup : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void OnCollisionEnter(Collision collision){
		
		if( collision.contacts.GetLength(0) == 0)
			return;
		
		ContactPoint contactPoint = collision.contacts[0];
		
		string objectTag = contactPoint.otherCollider.gameObject.tag;
		
		if ( objectTag.StartsWith( "Ground" ) ||
			 objectTag.StartsWith( "Dirt" ) ||
			objectTag.StartsWith( "Terrain-Lake" ) ||
			objectTag.StartsWith( "Terrain" ) ){
	
			// After a one-second delay the fade runs for three seconds, then iTween calls
			// OnComplete by name.
			iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 3, "delay", 1, "oncomplete", "OnComplete"));
			
		}
		
	}
	
	// iTween oncomplete callback method
	public void OnComplete(){
		Destroy(gameObject);
		System.GC.Collect();
	}
	
}
