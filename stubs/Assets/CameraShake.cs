// Replacement for the CameraShake asset: shakes the main camera, decaying, then puts it back and calls back.
using System.Collections;
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		public static void Shake(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float guiShakeModifier, bool multiplyByTimeScale, System.Action callback)
		{
			Camera cam = Camera.main;
			if (cam == null)
			{
				if (callback != null) callback();
				return;
			}
			// speed, guiShakeModifier and multiplyByTimeScale are ignored here; the asset uses
			// them for the shake's pace, GUI shaking and time scaling.
			cam.gameObject.AddComponent<CameraShake>().StartCoroutine(Shaking(cam.transform, numberOfShakes, shakeAmount, rotationAmount, distance, decay, callback));
		}

		static IEnumerator Shaking(Transform cam, int shakes, Vector3 amount, Vector3 rotation, float distance, float decay, System.Action callback)
		{
			Vector3 position = cam.localPosition;
			Quaternion turn = cam.localRotation;
			float strength = distance;
			for (int i = 0; i < shakes; i++)
			{
				cam.localPosition = position + Vector3.Scale(amount, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) * strength;
				cam.localRotation = turn * Quaternion.Euler(rotation * strength);
				yield return null;
				strength *= 1 - decay;
			}
			cam.localPosition = position;
			cam.localRotation = turn;
			if (callback != null) callback();
		}
	}
}
