/*
 * When hit with enough force, shakes the camera, sends ApplyDamage to itself, blasts itself with
 * an explosion force, adds 10 to the score and fades out before OnComplete destroys it; entering
 * Water or Lava plays a splash.
 */
using UnityEngine;

public class BarrellCollision : MonoBehaviour
{
   public float requiredForce = 8;
   public int inflictDamage = 125;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnCollisionEnter(Collision collision)
    {
        // Each hit at or above requiredForce repeats the whole sequence, score included.
        if (collision.impactForceSum.magnitude >= requiredForce)
        {
            Vector3 shakeRotation = new Vector3(1,0.5f,1);

            bool multiShake = false;
            ThinksquirrelSoftware.Utilities.CameraShake.Shake(2, Vector3.one, shakeRotation, 0.25f, 50, 0.2f, 1, true, () => multiShake = false);
            // With DontRequireReceiver, nothing fails if no component on this object handles
            // ApplyDamage.
            gameObject.SendMessage("ApplyDamage", inflictDamage, SendMessageOptions.DontRequireReceiver);
            float power = 400.0f;
            float radius = 20.0f;
            // The explosion is centred on the barrel itself, and the upwards modifier of 10 shifts
            // the origin below it, so the push is mainly upward within radius 20.
            rigidbody.AddExplosionForce(power, gameObject.transform.position, radius, 10);
            StateManager.Instance.IncrementScore(10);
            // Alpha fades to 0 over 3 seconds after a 3 second delay, then iTween calls OnComplete
            // on this object.
            iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 3, "delay", 3, "oncomplete", "OnComplete"));
        }
    }

    public void OnComplete()
    {
        Destroy(gameObject);
        System.GC.Collect();
    }
    
    private void OnTriggerEnter(Collider other)
	{		
		// Matches any tag that starts with Water or Lava.
		if (other.gameObject.tag.StartsWith("Water") || other.gameObject.tag.StartsWith("Lava"))
		{
			// Clears buoyancyDisabledUntilWet on an attached BuoyancyForce, if there is one.
			BuoyancyForce bf = gameObject.GetComponent("BuoyancyForce") as BuoyancyForce;
		 	if (bf != null)
				bf.buoyancyDisabledUntilWet = false;
			
			AudioController.Play("Splash");
		}
	}

  


}
