using UnityEngine;

/// <summary>
/// Provides all the logic needed to "fire" the shell.
/// </summary>
public class FireScript : MonoBehaviour
{
    public Transform shell;			// Reference to the shell prefab.
    public AudioClip fireSound;		// Audio clip to play when firing.
    public float rechargeTime = 2f;	// Time that the cannon needs to recharge after firing.

    public float minimumForce = 6000f;	// The force that will be applied to the cannon projectile.
    public float maximumForce = 21000f;	// The force that will be applied to the cannon projectile.

    private Transform muzzleTransform;	// Reference to the GameObject that marks the location to spawn the shell at.
    private GameObject cannon;			// Reference to the cannon GameObject.

    private LevelLogic levelLogic;


    /// <summary>
    /// Starting far in the past makes the cannon ready at launch, provided rechargeTime is at most
    /// 100.
    /// </summary>
    private float lastFireTime = -100f;	// Time of the last time the cannon was fired.

    /// <summary>
    /// Sets up references at the beginning of the game.
    /// </summary>
    void Start ()
    {
        // Objects named "Muzzle", "Cannon" and "Cannon-Controller" must exist, or Start throws.
        muzzleTransform = GameObject.Find("Muzzle").transform;
        cannon = GameObject.Find("Cannon");
		levelLogic = GameObject.Find("Cannon-Controller").GetComponent<LevelLogic>();
	}

    /// <summary>
    /// Gets a float value in the range 0->1 that represents how fully recharged the cannon is.
    /// </summary>
    /// <returns>a float between 0 and 1.</returns>
    public float GetRechargeState()
    {
        float timeSinceLastFire = Time.time - lastFireTime;
        // With rechargeTime 2, half a second after firing this returns 0.25.
        return (timeSinceLastFire > rechargeTime) ? 1f : timeSinceLastFire / rechargeTime;
    }

    /// <summary>
    /// Returns a bool to say whether or not the cannon has finished
    /// recharging from the last time it fired.
    /// </summary>
    /// <returns>True if enough time has passed since the cannon last fired.</returns>
    public bool IsReady()
    {
        return Time.time >= lastFireTime + rechargeTime;
    }

    /// <summary>
    /// Attempts to fire the shell. Can only fire if enough time has elapsed
    /// since the cannon was last fired, such that the cannon is "recharged".
    /// </summary>
    /// <returns>true, if fired, false otherwise.</returns>
    public bool Fire(float forceScale)
    {
        if (IsReady())
        {
            // ... play the shooting sound effect.
            audio.PlayOneShot(fireSound, 4f);

            // ... spawn the cannon ball
            SpawnNewShell(forceScale);

            // ... and reset the time since we last fired.
            lastFireTime = Time.time;

			// The level is told only about shots that actually fired.
			levelLogic.ShotMade();

            return true;
        }
		
        return false;
    }
	
    /// <summary>
    /// Instantiate's the cannon shell at the muzzle's position and 
    /// applies an amount of force in the direction the muzzle is facing.
    /// </summary>
    private void SpawnNewShell(float forceScale)
    {
        Vector3 spawnPos = muzzleTransform.position;
        Vector3 angle = muzzleTransform.rotation.eulerAngles;
        // Only pitch is dropped from the spawn rotation. The force direction is computed
        // separately.
        angle.x = 0;
        Transform shellInstance = Instantiate(shell, spawnPos, Quaternion.Euler(angle)) as Transform;
        // forceScale 0 gives 6000 and 1 gives 21000, with 0.5 giving 13500. It is not clamped, so
        // values above 1 exceed maximumForce.
        float force = minimumForce + ( maximumForce - minimumForce)*forceScale ;

        // On the shell instance, apply a force from the cannon towards the muzzle, scaled by the force value.
        Vector3 directionNormalized = (spawnPos - cannon.transform.position);
        directionNormalized = directionNormalized.normalized * force;

        shellInstance.rigidbody.AddForce(directionNormalized);
    }
}
