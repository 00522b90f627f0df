// Replacement for the Shatter Toolkit asset, a plain stand-in: no mesh is cut, the pieces are copies of the object.
using UnityEngine;

public class Edge
{
}

public abstract class UvMapper : MonoBehaviour
{
}

public class TargetUvMapper : UvMapper
{
}

public class WorldUvMapper : UvMapper
{
}

public class ShatterTool : MonoBehaviour
{
	public int Generation = 1;
	public int GenerationLimit = 3;

	/// <summary>
	/// hitPoint is ignored here; the toolkit places its cutting planes through the hit point.
	/// </summary>
	public void Shatter(Vector3 hitPoint)
	{
		if (Generation >= GenerationLimit) return;
		Generation++;
		var pieces = new GameObject[] { (GameObject)Instantiate(gameObject, transform.position, transform.rotation), (GameObject)Instantiate(gameObject, transform.position, transform.rotation) };
		SendMessage("PostSplit", pieces, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}

public class ShatterOnCollision : MonoBehaviour
{
	public float requiredForce = 1;

	void OnCollisionEnter(Collision collision)
	{
		if (enabled && collision.impactForceSum.magnitude >= requiredForce)
		{
			ShatterTool tool = GetComponent<ShatterTool>();
			if (tool != null) tool.Shatter(collision.contacts[0].point);
		}
	}
}
