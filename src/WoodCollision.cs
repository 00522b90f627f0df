/*
 * Reacts to physics events on a wooden object: impacts at or above requiredForce play a wood sound
 * scaled by force, entering water or lava clears buoyancyDisabledUntilWet and splashes, and lava
 * also spawns flames that burn five seconds, stop emitting, and two seconds later destroy the
 * object.
 */
using UnityEngine;
using System.Collections;

public class WoodCollision : MonoBehaviour 
{
	public GameObject explosion;
	public float requiredForce = 3f;
	public float noSoundVolumeWhenCollsionForceLessThan = 5f;
	public float fullSoundVolumeWhenCollsionForceGreaterThan = 15f;
	
	void Start ()
	{	
	}
	
	void Update () 
	{
	}
	
	public void OnCollisionEnter(Collision collision) 
	{
 
		if(collision.impactForceSum.magnitude >= requiredForce)
		{
			ContactPoint contact = collision.contacts[0];
			
	        Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);

			// Volume comes from Global.CalculateCollisionVolume using the two thresholds; only a
			// positive result plays a sound.
			float volume = Global.CalculateCollisionVolume(collision.impactForceSum.magnitude,noSoundVolumeWhenCollsionForceLessThan,fullSoundVolumeWhenCollsionForceGreaterThan);
			 
			if (volume > 0.0f)
			{
				AudioController.Play("ImpactWood",volume);			
			}
		}
	}	
	
	void OnTriggerEnter(Collider other)
	{	
		// Tags are matched by prefix, so any tag beginning with Water or Lava counts.
		if ( other.gameObject.tag.StartsWith("Water" ))
		{
			BuoyancyForce buoyancyForce = gameObject.GetComponent( "BuoyancyForce" ) as BuoyancyForce ;
			
			if ( buoyancyForce != null )
			{
				buoyancyForce.buoyancyDisabledUntilWet = false;
			}
			
			AudioController.Play("Splash");
		}	
		else if ( other.gameObject.tag.StartsWith("Lava" ))
		{
			BuoyancyForce buoyancyForce = gameObject.GetComponent( "BuoyancyForce" ) as BuoyancyForce ;
			
			if ( buoyancyForce != null )
			{
				buoyancyForce.buoyancyDisabledUntilWet = false;
			}
			
			AudioController.Play("Splash");

			StartCoroutine("IgniteFlamesForAFewSeconds");		
		}
	}
	
	private IEnumerator IgniteFlamesForAFewSeconds() 
	{
		GameObject flames = Instantiate(Resources.Load("Prefabs/Flames" ),this.gameObject.transform.position,Quaternion.identity ) as GameObject;
		
		// Parenting makes the flames follow the object and be destroyed along with it.
		flames.transform.parent = this.gameObject.transform;
		
		AudioController.Play("IgniteFire");
		
		yield return new WaitForSeconds(5);
		
		ParticleEmitter particleEmitter = flames.GetComponent( "ParticleEmitter" ) as ParticleEmitter;

		if ( particleEmitter != null)		
		{
			particleEmitter.emit = false;
		}
		
		// Emission stops before the delayed destroy, so the object lingers two more seconds.
		StartCoroutine("DestroyGameObjectAfterDelay");
	}	
		
	
	private IEnumerator DestroyGameObjectAfterDelay() 
	{
		yield return new WaitForSeconds(2);
		Destroy(this.gameObject);
	}	
		
}
