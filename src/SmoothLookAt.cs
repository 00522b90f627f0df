using UnityEngine;

// Makes a gameobject look at a target smoothly
[AddComponentMenu("Camera-Control/Smooth Look At")]
public class SmoothLookAt : MonoBehaviour
{
	
	public Transform target;
	public bool flipY = false;
	public float damping = 6.0f;
	public bool smooth = true;
	
	/// Controls the camera movement
	/// 
	void LateUpdate()
	{
		if (target)
		{
			if (smooth)
			{
				// Look at and dampen the rotation
				Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
				// Slerp by deltaTime*damping closes a fixed fraction of the remaining angle each
				// frame; at 60 fps with damping 6 that is about 10%.
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
			}
			else
			{
				// Just lookat
				transform.LookAt(target);
				if (flipY == true) {
					// flipY is applied only in the non-smooth path.
					transform.Rotate(Vector3.up * 180);
				}
			}
		}
	}
	
	void Start()
	{
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}
}
