/*
 * Handles projectile impacts: a hit whose summed force reaches requiredForce spawns the optional
 * explosion at the first contact, plays a sound chosen by the other object's tag, and changes
 * gravity or position for some targets; entering a water trigger plays a splash.
 */
using System.Xml.Serialization;
using UnityEngine;

public class ProjectileCollision : MonoBehaviour {

	// Explosion that shows up at the impact site
	public GameObject explosion;

	public bool CanStartFires = false;
	
	private bool fireStarted = false;
	
	public float requiredForce = 1;
	
	void Start () {
	}
	
	void Update () {
		
	}
	
	public void OnCollisionEnter(Collision collision){
		
		if ( collision.impactForceSum.magnitude >= requiredForce ) {
			// Instantiate the explosion at the impact site
			if ( explosion != null )
			{
				ContactPoint contactPoint = collision.contacts[0];
			
				// The explosion is turned so its up axis follows the contact normal.
				Quaternion rotation = Quaternion.FromToRotation( Vector3.up, contactPoint.normal );

				Instantiate( explosion, contactPoint.point, rotation );
			}
			
			float impactVolume = 1;
			
			if(collision.gameObject.tag.StartsWith("Ice"))
			{
				AudioController.Play("ImpactIce", impactVolume);
			}
			else if(collision.gameObject.tag.StartsWith("EnemyProjectile"))
			{
				//if enemy projectiles, it dont't move back
				rigidbody.useGravity = true;
			}
			else
			{			
				AudioController.Play("CannonBallSmash", impactVolume);	
			}
			
			
			if(collision.gameObject.name == "Post")
			{
				rigidbody.useGravity = false;
				Vector3 contactPosition = transform.position;
				// On a Post hit, x and z are zeroed, so the projectile keeps only its current
				// height.
				contactPosition.Set(0, transform.position.y, 0);
				transform.position = contactPosition;
				transform.rotation = Quaternion.identity;
			}
			
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag.StartsWith("Water"))
		{
			AudioController.Play("Splash");	
		}
	}
}
