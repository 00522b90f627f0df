using UnityEngine;

/// <summary>
/// What GameStatistics keeps of one shot.
/// </summary>
public class CannonShot
{
	public bool hit;
	public float distance;
	public int score;
	public int category;

	public CannonShot(bool hit, float distance, int score, int category)
	{
		this.hit = hit;
		this.distance = distance;
		this.score = score;
		this.category = category;
	}
}
