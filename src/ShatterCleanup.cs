using UnityEngine;
using System.Collections;

/// <summary>
/// Queues final-generation shards and fades the oldest one once the queue is longer than
/// objectFadeOutThreshold.
/// </summary>
public class ShatterCleanup : MonoBehaviour {
	

	public int objectFadeOutThreshold = 0;
	
	/// <summary>
	/// Static, so every ShatterCleanup shares one queue and the threshold is checked against shards
	/// from all objects.
	/// </summary>
	private static ArrayList objectsToFadeOut = new ArrayList();
	
	public float velocityThreshold = 0.4f;
	public bool velocityCheck = true;
	
	void Update () {
		
		/// Limit the maount of objects on screen ///
		/// Objects will dissappear around 2 seconds after they stop moving @ and reaching generations limit ///



		if (objectsToFadeOut.Count > objectFadeOutThreshold)
		{			
			// Only the head of the queue is checked each frame, so one still-moving non-glass
			// shard holds up every shard behind it.
			GameObject shardToRemove = objectsToFadeOut[0] as GameObject;
						
			if(shardToRemove!=null) {
				if (shardToRemove.tag == "Glass") {

					// Glass fades straight away over 2 seconds; the callback is sent to the shard,
					// so it needs its own ShatterCleanup to be destroyed.
					iTween.FadeTo(shardToRemove, iTween.Hash("alpha",0, "time", 2, "delay", 0, "oncomplete","OnComplete", "oncompleteparams", shardToRemove));
					objectsToFadeOut.Remove(shardToRemove);

				} else if (IsAtRest(shardToRemove)) {

					// Other shards wait 5 seconds, then fade over 3.
					iTween.FadeTo(shardToRemove, iTween.Hash("alpha",0, "time", 3, "delay", 5, "oncomplete","OnComplete", "oncompleteparams", shardToRemove));
					objectsToFadeOut.Remove(shardToRemove);
				}
			} else {
				// A shard destroyed by other means leaves the queue.
				objectsToFadeOut.RemoveAt(0);
			}
		}	
		
	}

	/// <summary>
	/// Returns true when the object is nearly still, meaning every velocity axis is under
	/// velocityThreshold, or whenever velocityCheck is off.
	/// </summary>
	bool IsAtRest(GameObject go) {
		
		/// CHECKS GAMEOVBJET VELOCITY ///
		
		if (velocityCheck) {
			if ((Mathf.Abs(go.rigidbody.velocity.x) < velocityThreshold)) {
				if ((Mathf.Abs(go.rigidbody.velocity.y) < velocityThreshold)) {
					if ((Mathf.Abs(go.rigidbody.velocity.z) < velocityThreshold)) {
						return true;
					}
				}
			}
			return false;
		}
		else {
			return true;
		}
	}		

	/// <summary>
	/// Shards are queued only once this object's ShatterTool has reached its generation limit.
	/// </summary>
	public void PostSplit(GameObject[] newGameObjects)
	{

		// For every object, if genration limit is reached, add it to the array which will act as queue. 

		foreach(GameObject go in newGameObjects)
		{
			ShatterTool shatterTool = this.gameObject.GetComponent("ShatterTool") as ShatterTool;
	
			if(shatterTool != null && (shatterTool.Generation>=shatterTool.GenerationLimit))
			{
				// Each time a split happens, the object destruction queue is updated...
				objectsToFadeOut.Add (go);
			}	

		}

	}
	
	public void OnComplete(GameObject go) 
	{
		if (go != null) {
			Destroy(go);
		}

	}	
	
}
