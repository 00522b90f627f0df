using UnityEngine;


#region Main Class

/// <summary>
/// Implements a simple finite state machine controlling turret behaviour
/// </summary>

public class TurretAI : MonoBehaviour
{
	/// The set of objects to attack
	public GameObject[] attackThese;
	/// The target that we're mean to
	GameObject currentTarget;
	/// The part of we that will rotate
	public Transform rotatingPart;
	/// The point from which projectiles will fire
	public Transform endOfBarrel;
	/// An effect to render at the end of the barrel when firing
	public GameObject fireEffect;
	/// An effect to render at the point we struck an enemy
	public GameObject hitEffect;
	/// An effect to render at the point we missed an enemy
	public GameObject missEffect;
	/// An effect to render when reloading
	public GameObject reloadEffect;
	/// An effect to render when locking on to a target
	public GameObject targetLockEffect;

	public bool showRangesInEditor = true; ///< Whether to show ranges in the scene view 
	public float engageRange = 20; ///< Range at which we will engage targets
	public float fireRange = 15; ///< Range at which we will fire

	public float thinkDelay = 0.5f; ///< Time between rotation and firing
	public float fireSpeed = 0.5f; ///< Time between shots within a volley
	public float reloadSpeed = 4; ///< Pause between volleys
	public int clipSize = -1; ///< How many shots per volley before reloading. Use negative for infinity.
	public float rotateSpeed = 90; ///< Degrees per second at which we can rotate

	public bool isAngledProjectile; ///< Whether to use angled lunching. If false, hitscan will be used.
	public TurretAIProjectile projectilePrefab; ///< A prefab to use as the projectile

	public Animation animationComponent; ///<  An animation component for the object
	public string targetLockAnimation = "targetlocked"; ///< An animation to play when locking on
	public string fireAnimation = "fire"; ///< An animation to play when firing
	public string reloadAnimation = "reload"; ///<An animation to play when reloading

	// Internal variables
	Vector3 targetPoint; ///< The point we're aiming at
	string mode = "search"; ///< The mode we are currently in, one of "search", "rotate", "fire"
	float thinkTime; 
	Quaternion rotateStart;
	Quaternion rotateTarget;
	float rotateAngle;
	float rotateStartTime;
	float elevAngle;
	float projectileSpeedSq;
	float reloadTime;
	float projectileSpeed;
	int clipCount;
	bool moved;

	/// Setup
	public void Start() {
		// Launch speed is set so the flat-ground range at 45 degrees (v²/g) is twice fireRange.
		// With g 9.81 and fireRange 15, v² is 294.3 and v is about 17.2.
		projectileSpeedSq = -Physics.gravity.y * fireRange * 2;
		projectileSpeed = Mathf.Sqrt(projectileSpeedSq);
		// A negative clipSize never counts down to 0, so volleys never reload.
		clipCount = clipSize;
	}

	/// Called once per frame to control the current mode
	public void Update() {
		if(mode == "search" && currentTarget) {
			// Set first, so a lock that CalculateRotation finds at once keeps its fire mode.
			mode = "rotate";
			CalculateRotation();
		}

		if(mode == "rotate" && currentTarget) {
			float time = 1;
			if(rotateAngle != 0) {
				// Fraction of the turn done: elapsed seconds times degrees per second over the
				// angle. A 45 degree turn at 90 per second reaches 1 after 0.5 s, then the
				// rotation is recalculated.
				time = (Time.time - rotateStartTime) * (rotateSpeed / rotateAngle);
			}
			if(time >= 1) {
				CalculateRotation();
			} else {
				rotatingPart.transform.rotation = Quaternion.Slerp(rotateStart, rotateTarget, time);
			}
		}

		// thinkTime is pushed ahead only when the turret had to move before locking.
		if(mode == "fire" && Time.time > thinkTime) {
			if(isAngledProjectile) {
				FireAngledProjectile();
			} else {
				FireRaycastProjectile();
			}
			// A clipSize of 0 or less skips counting and uses fireSpeed between every shot.
			if(clipCount > 0) {
				clipCount--;
				if(clipCount == 0) {
					// The last shot of a volley starts the reload pause, and the clip is refilled
					// at once.
					reloadTime = Time.time + reloadSpeed;
					clipCount = clipSize;
					if(animationComponent != null && reloadAnimation != null) {
						animationComponent.Play(reloadAnimation);
					}
					if (reloadEffect != null) {
						Instantiate(reloadEffect, endOfBarrel.transform.position, rotatingPart.rotation);
					}
				} else {
					reloadTime = Time.time + fireSpeed;
				}
			} else {
				reloadTime = Time.time + fireSpeed;
			}
			// Cleared so a lock needing no turn fires without thinkDelay.
			moved = false;
			mode = "search";
		}
	}

	/// Call periodicaly to search for targets
	public void FixedUpdate() {
		// Once set, a target is dropped only in CalculateRotation, when it is beyond engageRange.
		if(currentTarget == null) {
			AcquireTarget();
		}
	}

	/// Compute angle required to hit the target
	public void CalculateRotation() {
		Vector3 target = currentTarget.transform.position;
		targetPoint = target;
		rotateStart = rotatingPart.transform.rotation;
		Vector3 toTarget = targetPoint - rotatingPart.position;

		if(toTarget.magnitude > engageRange) {
			currentTarget = null;
			UPMessenger.Broadcast("TurretLostTarget", this);
			mode = "search";
		} else {
			rotateStartTime = Time.time;
			rotateTarget = Quaternion.LookRotation(toTarget);
			if(isAngledProjectile) {
				float y = Physics.gravity.y;
				// From range = v² sin(2θ)/g. A range of 15 with v² 294.3 gives asin(-0.5), so θ is
				// -15 degrees, a negative X pitch that aims upward. Past twice fireRange, asin
				// gets NaN.
				elevAngle = 0.5f * Mathf.Asin(y * toTarget.magnitude / projectileSpeedSq);
				if(!float.IsNaN(elevAngle)) {
					elevAngle = Mathf.Rad2Deg * elevAngle;
				} else {
					elevAngle = -89;
				}

				rotateTarget = rotateTarget * Quaternion.Euler(elevAngle, 0, 0);
			}
			rotateAngle = Quaternion.Angle(rotateStart, rotateTarget);
			// Firing requires being within 2 degrees and past reloadTime. Otherwise moved is set,
			// which adds thinkDelay at lock.
			if(Mathf.Abs(rotateAngle) < 2 && Time.time > reloadTime) {
				mode = "fire";
				if(animationComponent != null && targetLockAnimation != null) {
					animationComponent.Play(targetLockAnimation);
				}
				if (targetLockEffect != null) {
					Instantiate(targetLockEffect, endOfBarrel.transform.position, rotatingPart.rotation);
				}
				if(moved) {
					thinkTime = Time.time + thinkDelay;
				}
			} else {
				moved = true;
			}
		}
	}

	/// Fire a force-driven projectile
	public void FireAngledProjectile() {
		// Set on the prefab, so each spawned copy carries this turret.
		projectilePrefab.turret = this;
		if (fireEffect != null) {
			Instantiate(fireEffect, endOfBarrel.position, rotatingPart.rotation);
		}
		GameObject projectile = Instantiate(projectilePrefab.gameObject, endOfBarrel.position, rotatingPart.rotation) as GameObject;
		Rigidbody projectileBody = projectile.rigidbody;
		// VelocityChange applies the speed regardless of the body's mass.
		projectileBody.AddForce(rotatingPart.transform.TransformDirection(Vector3.forward).normalized * projectileSpeed, ForceMode.VelocityChange);
	}

	/// Fire a projectile that uses raycasts to compute collisions. "Can" miss
	public void FireRaycastProjectile() {
		Vector3 toTarget = targetPoint - endOfBarrel.position;
		if (fireEffect != null) {
			Instantiate(fireEffect, endOfBarrel.position, rotatingPart.rotation);
		}
		RaycastHit hit;
		// The first collider along the aim line within fireRange is hit, not necessarily the
		// target.
		if(Physics.Raycast(endOfBarrel.position, toTarget, out hit, fireRange)) {
			if (hitEffect != null) {
				Instantiate(hitEffect, hit.point, rotatingPart.rotation);
			}
			GameObject hitObject = hit.collider.gameObject;
			hitObject.BroadcastMessage("ShotByTurret", this, SendMessageOptions.DontRequireReceiver);
		} else if (missEffect != null) {
			Instantiate(missEffect, targetPoint, rotatingPart.rotation);
		}
	}

	/// Look for enemies and, when found, make them our new target
	public void AcquireTarget() {
		for(int i = 0; i < attackThese.Length; i++) {
			// The first entry in range wins, not the nearest.
			if((transform.position - attackThese[i].transform.position).magnitude < engageRange) {
				currentTarget = attackThese[i];
				UPMessenger.Broadcast("TurretSeenPlayer", this);

				break;
			}
		}
	}

	/// Draw editor gizmos to visualise ranges
	public void OnDrawGizmos() {
		if(showRangesInEditor) {
			Gizmos.color = new Color(1, 0.6f, 0.2f);
			Gizmos.DrawWireSphere(transform.position, engageRange);
			// The fire range sphere is drawn only for hitscan.
			if(!isAngledProjectile) {
				Gizmos.color = new Color(1, 0.2f, 0.2f);
				Gizmos.DrawWireSphere(transform.position, fireRange);
			}
		}
	}
}
#endregion


#region Projectile Class
public class TurretAIProjectile : MonoBehaviour {
	public TurretAI turret; ///< The turret that fired this projectile
	public GameObject explosionEffect; ///< A prefab to render at the point of collision

	/// <summary>
	/// OnTriggerEnter fires only with a trigger collider attached.
	/// </summary>
	public void Awake() {
		if(collider == null) {
			Debug.LogError("TurretAIProjectile: must have a Collider attached (and set to trigger).");
		}
		else if(!collider.isTrigger) {
			Debug.LogError("TurretAIProjectile: attached collider must be a trigger");
		}
	}

	/// Tell hit objects they've been shot
	public void OnTriggerEnter(Collider other) {
		other.gameObject.BroadcastMessage("ShotByTurret", turret, SendMessageOptions.DontRequireReceiver);
		// Destroy takes effect at frame end, so transform is still readable below.
		Destroy(this.gameObject);
		if(explosionEffect) {
			Instantiate(explosionEffect, transform.position, transform.rotation);
		}
	}
}
#endregion
