/*
 * Plays a random glass-smash sound when a collision's total impact force reaches requiredForce,
 * and a splash on entering a water-tagged trigger. A lava-tagged trigger also attaches a flame
 * effect that burns for 5 seconds, after which the object is destroyed 2 seconds later.
 */
using UnityEngine;

#region

using System.Collections;

#endregion

public class GlassCollision : MonoBehaviour
{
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
			// The integer Range excludes its upper bound, giving 0 to 4; cases 0 and 1 both play
			// the first clip, so it is chosen 2 times in 5.
			int i = UnityEngine.Random.Range(0, 5);
			switch (i)
			{
				case 0:
					AudioController.Play("GlassSmash01");
					break;
				case 1:
					AudioController.Play("GlassSmash01");
					break;
				case 2:
					AudioController.Play("GlassSmash02");
					break;
				case 3:
					AudioController.Play("GlassSmash03");
					break;
				case 4:
					AudioController.Play("GlassSmash04");
					break;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.StartsWith("Water"))
		{
			AudioController.Play("Splash");
		}
		else if (other.gameObject.tag.StartsWith("Lava"))
		{
			AudioController.Play("Splash");
			// Coroutines started by string must match the method name exactly, so renaming
			// IgniteFlamesForAFewSeconds or DestroyGameObjectAfterDelay breaks these calls.
			StartCoroutine("IgniteFlamesForAFewSeconds");
		}
	}

	private IEnumerator IgniteFlamesForAFewSeconds()
	{
		//Shows a burning flame effect for a few moments and then disables
		var flames = Instantiate(Resources.Load("Prefabs/Flames"), gameObject.transform.position, Quaternion.identity) as GameObject;
		flames.transform.parent = gameObject.transform;
		AudioController.Play("IgniteFire");

		yield return new WaitForSeconds(5);

		// Only emission is stopped, so particles already alive finish their lifetime before the
		// object is destroyed.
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
