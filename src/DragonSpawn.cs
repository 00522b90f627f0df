/*
 * After a random wait of 0 to 2 seconds, spawns a scaled vanish effect and a dragon prefab from
 * Resources/Prefabs at this object's position. The dragon is turned 180 degrees and gets this
 * spawner's fly speed and shot cooldown.
 */
using UnityEngine;
using System.Collections;

public class DragonSpawn : MonoBehaviour {

	public string dragonPrefabName = "Dragon";
	
	public float dragonFlySpeed = 0.5f;
	public float dragonWaitToShootAgain = 3f;

	void Start () {
		
		StartCoroutine("InstantiateDragon");
		
	}
	
	IEnumerator InstantiateDragon(){
		
		yield return new WaitForSeconds(Random.Range(0, 2.0f));
		
		GameObject effect = Instantiate(Resources.Load("DynamicElements_Effects/FireEffects/VanishEffect"), gameObject.transform.position, Quaternion.identity) as GameObject;
		effect.transform.localScale = new Vector3(9f, 9f, 9f);
		
		GameObject dragon = Instantiate(Resources.Load("Prefabs/"+dragonPrefabName), gameObject.transform.position, Quaternion.identity) as GameObject;
		
		dragon.transform.Rotate(0, -180, 0);
		
		// DragonAI reads speed and waitToShootAgain every frame, so setting them after Instantiate
		// still takes effect.
		DragonAI dragonAI = dragon.GetComponent(typeof(DragonAI)) as DragonAI;
		if (dragonAI != null) {
			dragonAI.speed = dragonFlySpeed;
			dragonAI.waitToShootAgain = dragonWaitToShootAgain;
		}
	} 
}
