/*
 * Plays an ice-impact sound when a collision's total impact force reaches requiredForce. Entering
 * a water- or lava-tagged trigger clears buoyancyDisabledUntilWet on an attached BuoyancyForce and
 * plays a splash. Lava also starts a flame effect that stops emitting after 5 seconds, and the
 * object is destroyed 2 seconds after that.
 */
using UnityEngine;

#region

using System.Collections;

#endregion

public class IceCollision : MonoBehaviour
{
	public GameObject explosion;
	public float requiredForce = 3.0f;

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (collision.impactForceSum.magnitude >= requiredForce)
		{
			// Reads the first contact point, so the collision must report at least one contact.
			var contact = collision.contacts[0];
			var rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
			AudioController.Play("ImpactIce");
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.StartsWith("Water"))
		{
			// The component is looked up by type name, and the as-cast leaves null when it is
			// missing, in which case only the splash plays.
			var buoyancyForceScript = (gameObject.GetComponent("BuoyancyForce")) as BuoyancyForce;
			if (buoyancyForceScript != null)
			{
				buoyancyForceScript.buoyancyDisabledUntilWet = false;
			}

			AudioController.Play("Splash");
		}
		else if (other.gameObject.tag.StartsWith("Lava"))
		{
			// Enable buoyancy
			var buoyancyForceScript = (gameObject.GetComponent("BuoyancyForce")) as BuoyancyForce;
			if (buoyancyForceScript != null)
			{
				buoyancyForceScript.buoyancyDisabledUntilWet = false;
			}

			AudioController.Play("Splash");
			// Started by string, so the name must match the coroutine method below exactly.
			StartCoroutine("IgniteFlamesForAFewSeconds");
		}
	}

	private IEnumerator IgniteFlamesForAFewSeconds()
	{
		//Shows a burning flame effect for a few moments and then disables
		var flames = Instantiate(Resources.Load("Prefabs/Flames"), gameObject.transform.position, Quaternion.identity) as GameObject;
		flames.transform.parent = gameObject.transform;

		yield return new WaitForSeconds(5);

		// Stopping emission lets existing particles finish before DestroyGameObjectAfterDelay
		// removes the whole object along with its parented flames.
		var ps = flames.GetComponent("ParticleEmitter") as ParticleEmitter;
		if (ps != null)
		{
			ps.emit = false;
		}

		StartCoroutine("DestroyGameObjectAfterDelay");
	}

	private IEnumerator DestroyGameObjectAfterDelay()
	{
		//Destroys the gameObject after a few moments
		yield return new WaitForSeconds(2);
		Destroy(gameObject);
	}
}
