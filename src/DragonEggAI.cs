/*
 * Makes an egg hop at random intervals. While the number of dragons is within maxDragons, each hop
 * counts toward hatching, and the egg's colour warns as hatching nears. On its hatch hop the egg
 * is thrown high with a spin. The next collision it makes then spawns a dragon prefab and
 * deactivates the egg. An egg that isn't hatching is scored and destroyed by a hard enough hit.
 * Entering water or lava stops the hopping.
 */
using UnityEngine;

public class DragonEggAI : MonoBehaviour {
	public GameObject explosion;
	public float requiredCollisionForce = 50.0f;
	public bool canHop = false;
	
	public bool canHatch = true;
	public int hatchOnHops = 7;
	public string eggHatchPrefab = "DragonSmall";
	public int maxDragons = 2;
	
	int currentHopCount = 0;
	
	private bool hasCollidedWithWater = false;
	
	bool isHatching = false;
	float movementDelay = -1f;
	
	Color warningHatchColor = new Color(1.0f, 0.70f, 0.0f);
	Color criticalHatchColor = new Color(1.0f, 0.40f, 0.40f);
	
	void Start () {
		movementDelay = Random.Range(0, 5.0f);
		// Integer Random.Range excludes its maximum, so a setting of 7 becomes anywhere from 7 to
		// 20 hops.
		hatchOnHops = Random.Range(hatchOnHops, hatchOnHops*3);
	}
		
	void Update () {
		if(canHop && !isHatching){
			movementDelay -= Time.deltaTime;
			if(movementDelay < 0){
				
				// Because the test is <=, hops still count when the dragon count equals
				// maxDragons, so one more dragon can hatch.
				if(Global.DragonCount <= maxDragons){
					currentHopCount++;
				}
	
		 		if(canHatch && !isHatching && currentHopCount >= hatchOnHops && Global.DragonCount <= maxDragons){	
					isHatching = true;
					renderer.material.SetColor("_Color", criticalHatchColor );
					rigidbody.AddForce(0, 2000, 0);
					rigidbody.AddRelativeTorque(Random.Range(-800f, 800f), Random.Range(-800f, 800f), Random.Range(-800f, 800f));
				}else{
					// canHatch gates the warning colours as it gates the hatch.
					// With 10 hops, hops 6 to 7 show orange and 8 to 9 show red.
					if(canHatch){
						if(currentHopCount >= (hatchOnHops-2) ){
							renderer.material.SetColor("_Color", criticalHatchColor );
						}else if(currentHopCount >= (hatchOnHops-4)) {
							renderer.material.SetColor("_Color", warningHatchColor );
						}
					}
					rigidbody.AddForce(0, Random.Range(400, 900), 0);
					rigidbody.AddRelativeTorque(Random.Range(-500f, 500f), 0, 0);
					// The seed is the whole number of seconds since start, and the next delay is
					// drawn from it.
					Random.seed = (int) Time.time;
					movementDelay = Random.Range(2.0f, 9.0f);
					
				}
				
				// The cracking sound plays on every hop, the hatch hop included.
				AudioController.Play("EggCracking");
			}
			
		}
	}
	
	public void OnCollisionEnter(Collision collision){
		
		if(isHatching){
			// Once hatching, any collision hatches the egg, whatever its force.
			GameObject dragon = Instantiate(Resources.Load("Prefabs/"+eggHatchPrefab), gameObject.transform.position, Quaternion.identity) as GameObject;
			Global.DragonCount = Global.DragonCount + 1;
			gameObject.SetActiveRecursively(false);
			AudioController.Play("DragonScreech");
			isHatching = false;
		}else{
			if (collision.impactForceSum.magnitude >= requiredCollisionForce){
				ContactPoint contact = collision.contacts[0];
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
				
	            if( collision.gameObject.tag.StartsWith ("Projectile")) {
					StateManager.Instance.IncrementScore(500);
					SendMessage("PlayScoreEffect", "+500");
	            } else {
					StateManager.Instance.IncrementScore(100);
					SendMessage("PlayScoreEffect", "+100");
				}
				
				OnComplete();
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
		if(other.gameObject.tag.StartsWith("Water") || other.gameObject.tag.StartsWith("Lava")){
			
			BuoyancyForce buoyancyForce = gameObject.GetComponent("BuoyancyForce") as BuoyancyForce;
			if(buoyancyForce!=null){
				buoyancyForce.buoyancyDisabledUntilWet = false;
			}
			
			// Hopping stops on every entry, but the splash plays only the first time.
			canHop = false;
			if(!hasCollidedWithWater){
				hasCollidedWithWater = true;
				canHop = false;
				AudioController.Play("Splash");
			}
		}
	}
	
	public void OnComplete() {
		if (explosion != null) {
			Instantiate(explosion, gameObject.transform.position, Quaternion.identity);
		}
		
		// Only this path lowers ActiveEggs; a hatched egg is deactivated without it.
		Global.ActiveEggs = Global.ActiveEggs-1;
		Destroy(gameObject);
		System.GC.Collect();
	}
}
