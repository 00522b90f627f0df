using UnityEngine;

/// <summary>
/// The launcher's shots: firstBallType, then cannonBallTypes in order. currentBall counts the shots
/// fired.
/// </summary>
public class CannonBallTypes : MonoBehaviour
{
	public int[] cannonBallTypes = new int[0];
	public int currentBall = 0;
	public int firstBallType = 0;

	void Update()
	{
		// The same count that InGameMenu.GetRemainingShots lists.
		Global.RemainingShots = cannonBallTypes.Length + 1 - currentBall;
	}
}
