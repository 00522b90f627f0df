using UnityEngine;

#region

using System.Collections;

#endregion

public class GemCollision : MonoBehaviour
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


	/// <summary>
	/// Only impacts of at least requiredForce count; a projectile hit scores 5000 and destroys the
	/// gem.
	/// </summary>
	public void OnCollisionEnter(Collision collision)
	{
		if (collision.impactForceSum.magnitude >= requiredForce)
		{
			//Kill the gem if a ball hits it with enough force
			if (collision.gameObject.tag.StartsWith("Water"))
			{
				AudioController.Play("Splash");
			}
			else if (collision.gameObject.tag.StartsWith("Projectile"))
			{
				AudioController.Play("CoinSound");
				StateManager.Instance.IncrementScore(5000);
				//send the message first, as destroy removes the target
				SendMessage("PlayScoreEffect", "+5000");

                    // Destroy takes effect at the end of the frame, so code after it in this
                    // method still runs.
                    Destroy(gameObject);
                System.GC.Collect();
            }			
		}
	}

	/// <summary>
	/// Lava splashes, then burns for 5 seconds, stops emitting and destroys the gem 2 seconds
	/// later.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.StartsWith("Water"))
		{
			AudioController.Play("Splash");
		}
		else if (other.gameObject.tag.StartsWith("Lava"))
		{
			AudioController.Play("Splash");
			StartCoroutine("IgniteFlamesForAFewSeconds");
		}
	}

	private IEnumerator IgniteFlamesForAFewSeconds()
	{
		//Shows a burning flame effect for a few moments and then disables
		var flames = Instantiate(Resources.Load("Prefabs/Flames"), gameObject.transform.position, Quaternion.identity) as GameObject;
		flames.transform.parent = gameObject.transform;
		AudioController.Play("IgniteFire");

		// The flames are parented to the gem, so destroying the gem later also removes them.
		yield return new WaitForSeconds(5);

		var ps = flames.GetComponent("ParticleEmitter") as ParticleEmitter;
		if (ps != null)
		{
			// Stopping emission lets existing particles fade out during the 2-second wait before
			// destruction.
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
