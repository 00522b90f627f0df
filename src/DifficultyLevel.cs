using UnityEngine;

/// <summary>
/// Saved as 0, 1 and 2, which InGameMenu.SetFeatures reads as easy, medium and hard.
/// </summary>
public enum DifficultyLevel
{
	Easy = 0,
	Normal = 1,
	Hard = 2
}
