/*
 * Takes damage on any collision whose impulse reaches requiredForce, but only projectile hits give
 * score and sound. A lethal projectile hit awards 10000 points and lowers the global dragon count.
 * It also appends rewardShots entries of type 0 to the launcher's cannonBallTypes, then plays an
 * upward explosion and deactivates the dragon. A hit that doesn't kill gives 250 points.
 */
using UnityEngine;

public class DragonCollision : MonoBehaviour {

	public float requiredForce = 1f;
	public float dragonHitPoints = 100f;
	public int rewardShots = 3;
	
	void Start () {
	
	}
	
	void Update () {
		
	}
	
	public void OnCollisionEnter(Collision collision){

		// Damage equals the impulse magnitude, from any collider, not only projectiles.
		if(collision.impactForceSum.magnitude >= requiredForce){
			// Calculate how much damage
			dragonHitPoints-=collision.impactForceSum.magnitude;
          

			if( collision.gameObject.tag == "Projectile" ){
				
				// The impulse is scaled down by 22 and passed to AudioController.Play, so an
				// impulse of 44 gives 2.
				float velocity = collision.impactForceSum.magnitude/22;

				AudioController.Play("DragonScreech",velocity);	

				if(dragonHitPoints <= 0){

					StateManager.Instance.IncrementScore(10000);
					SendMessage("PlayScoreEffect", "+10000");
					
					Global.DragonCount = Global.DragonCount - 1;
					GameObject go = GameObject.Find( "launcher" );
     
                 	if( go !=null ) {
						Debug.Log("***** launcher is valid *****");

						CannonBallTypes types = go.GetComponent("CannonBallTypes") as CannonBallTypes;
						
						if( types !=null ) {
	                 		// The array is rebuilt one size bigger per reward shot. With 5 types
	                 		// and 3 rewards, the old entries are copied to 0–4 and slots 5–7
	                 		// become type 0.
	                 		int[] array = new int[ types.cannonBallTypes.Length + rewardShots ]; 
	                 		types.cannonBallTypes.CopyTo(array, 0); 
	                     
	                 		int start = types.cannonBallTypes.Length;

	                 		for( int i = 0 ; i< rewardShots ; i++ ){
	                     		array[ start + i ] = 0; 
	                 		}
	                 		types.cannonBallTypes = array;
						}

					}

					OnComplete(gameObject); 
					
				}else{
					StateManager.Instance.IncrementScore(250);
				}
				
			}
		}
		
	}
	
	public void OnComplete( GameObject go )
    {
		if (go != null) {
			Vector3 position = go.transform.position;
			position.y += 6.96635f;
			GameObject newExplosion = Instantiate(Resources.Load("Detonator Explosion Framework/Prefab Examples/Detonator-Upwards"), position, Quaternion.identity) as GameObject;
			
			// The dragon is deactivated, not destroyed.
			go.SetActiveRecursively( false );
		}
	}
	
	void OnTriggerEnter(Collider other)
    {
		

		
		if(other.gameObject.tag.StartsWith("Water")){
			AudioController.Play("Splash");
		}
		
		if(other.gameObject.tag.StartsWith("Ceiling"))
        {

			// The downward push is a whole number from 500 to 1199, since Random.Range with
			// integers excludes its maximum.
			rigidbody.AddForce(0, -Random.Range(500, 1200),0);
		}
		
	}


	
}
