/*
 * Accumulates a round's score, the number of balls fired and the list of target hits from which
 * accuracy is derived; LevelLogic creates it as a ScriptableObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStatistics : ScriptableObject {
	private List<CannonShot> shots;
	private int score;
	private int ballsFired;

	public GameStatistics()
	{
		shots = new List<CannonShot>();
	}

	public void Reset()
	{
		shots.Clear();
		score = 0;
		ballsFired = 0;
	}

	public int GetScore()
	{
		return score;
	}

	public float GetAccuracy()
	{
		// Hits divided by balls fired: 3 hits from 4 shots gives 0.75, and 0 before any shot.
		return ballsFired > 0 ? (float)shots.Count / ballsFired : 0;
	}

	public void ShotMade()
	{
		ballsFired++;
	}

	public void HitTarget(float distance, int score, int category)
	{
		this.score += score;
		shots.Add(new CannonShot(true, distance, score, category));
	}
}
