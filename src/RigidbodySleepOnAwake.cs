/*
 * Puts the required Rigidbody to sleep on Awake, so it rests until disturbed.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class RigidbodySleepOnAwake : MonoBehaviour
{
	public void Awake()
	{
		rigidbody.Sleep ();
	}
}
