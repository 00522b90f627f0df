using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// Basic AI implementation that can be applied to any object. Make the "Tree" look at it's target.
	/// </summary>
	public class TreeAI : MonoBehaviour
	{
		public Transform target;

		/// <summary>
		/// LateUpdate runs after Update, so the target's movement this frame is already applied.
		/// </summary>
		private void LateUpdate()//a looping function, called every frame
		{
			if (target) {//if there's a target object.
				transform.LookAt (target); 
				// LookAt aims local +Z at the target; the half turn shows the opposite face
				// instead.
				transform.Rotate (Vector3.up, 180); //fixes the billboard by rotating it 180 degrees
			}
		}
	}
}
