using UnityEngine;

/// <summary>
/// ********************
/// Animation Information
/// ********************
/// 
/// -== Summary ==-
/// Stores information from the animation controller. Making the code on the main component easier to track.
/// This is a public struct so it will be available to all the different animators. It also allows for easy additions without so much changes to code.
/// </summary>
public struct AnimInfo
{
	/// <summary>
	/// Normalized time of the clip playing now in the current frame.
	/// </summary>
	public float currentNormalizedTime;

/// 
/// Previous frame's normalized time.
/// 
	public float previousNormalizedTime;

/// 
/// Weight of the animation clip that is playing "now".
/// 
	public float currentWeight;

/// 
/// Weight of the other animations that are contributing, e.g. during a blend.
/// 
	public float contributingWeight;

	/// <summary>
	/// Positions sampled over the motion, kept per frame for comparing current with previous.
	/// </summary>
	public Vector3 currentPosition, previousPosition, startPosition, endPosition;
	public Vector3 currentAxis, previousAxis;
	public Vector3 startAxis, endAxis;
	/// <summary>
	/// Rotation accumulated over the motion, kept separately from the per-frame axes.
	/// </summary>
	public Quaternion totalRotation;
}
