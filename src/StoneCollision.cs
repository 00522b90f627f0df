/*
 * Plays sounds for a stone hitting things and sets it alight in lava: hard enough collisions with
 * objects whose tag starts with Water, Stone, Ground or Terrain trigger a splash or a random
 * crumble, and entering a Lava trigger attaches flames, stops them after five seconds and destroys
 * the stone two seconds later.
 */
using UnityEngine;
using System.Collections;

public class StoneCollision : MonoBehaviour
{
	public GameObject explosion;
	public float requiredForce = 3;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		if (collision.impactForceSum.magnitude >= requiredForce) {
			ContactPoint contact = collision.contacts[0];
			Quaternion contactRotation = Quaternion.FromToRotation(Vector3.up, contact.normal);

			if (collision.gameObject.tag.StartsWith("Water")) {
				AudioController.Play("Splash");	
			}
		
			if (collision.gameObject.tag.StartsWith("Stone") || collision.gameObject.tag.StartsWith("Ground") || collision.gameObject.tag.StartsWith("Terrain")) {
				// Range(0,5) yields 0 to 4, and cases 0 and 1 share Crumble01, so it plays two
				// times in five and each other clip one time in five.
				switch (UnityEngine.Random.Range(0,5)) {
					case 0:
					case 1:
					AudioController.Play("Crumble01");
					break;
					case 2:
					AudioController.Play("Crumble02");
					break;
					case 3:
					AudioController.Play("Crumble03");
					break;
					case 4:
					AudioController.Play("Crumble04");
					break;
				}
			}
		}
	}
	
	
	void OnTriggerEnter(Collider other) {

		if (other.gameObject.tag.StartsWith("Water")) {
			AudioController.Play("Splash");	
		}

		else if (other.gameObject.tag.StartsWith("Lava")) {
			AudioController.Play("Splash");
			
			StartCoroutine("IgniteFlamesForAFewSeconds");	
		}
	}
	
	IEnumerator IgniteFlamesForAFewSeconds() {
		
		GameObject flames = (GameObject) Instantiate(Resources.Load("Prefabs/Flames"), gameObject.transform.position, Quaternion.identity);
		flames.transform.parent = gameObject.transform;
		
		AudioController.Play("IgniteFire");
		yield return new WaitForSeconds(5.0f);
		
		ParticleEmitter particleEmitter = (ParticleEmitter) flames.GetComponent("ParticleEmitter");
				
		if (particleEmitter != null) {
			particleEmitter.emit = false;
		}

		StartCoroutine("DestroyGameObjectAfterDelay");
	}
	
	IEnumerator DestroyGameObjectAfterDelay() {
		yield return new WaitForSeconds(2.0f);
		// Destroying the stone also removes the flames parented to it.
		Destroy(gameObject);
	}
	
}
