using UnityEngine;

/// <summary>
/// Game-wide state shared by the scripts of a level.
/// </summary>
public static class Global
{
	public static int DragonCount = 0;
	public static DragonState DragonState = DragonState.Normal;
	public static float DragonOffsetY = 0;
	public static bool IsAiming = false;
	public static bool SuperHeroMode = false;
	// Nothing else sets it, and the launcher must turn.
	public static bool CanMoveLauncher = true;
	public static int ActiveEggs = 0;
	public static int SmallDragons = 0;
	public static int MaxAchievedLevel = 0;
	public static int RemainingShots = 0;
	public static int CurrentLevel = 0;
	public static bool LevelComplete = false;

	/// <summary>
	/// A high-density screen, 260 dpi or more, uses the 2x assets.
	/// </summary>
	public static bool IsRetina()
	{
		return Screen.dpi >= 260;
	}

	/// <summary>
	/// Silent up to the first force, full volume from the second, linear between.
	/// </summary>
	public static float CalculateCollisionVolume(float force, float silentAtOrBelow, float fullAtOrAbove)
	{
		if (force <= silentAtOrBelow)
		{
			return 0;
		}
		if (force >= fullAtOrAbove)
		{
			return 1;
		}
		return (force - silentAtOrBelow) / (fullAtOrAbove - silentAtOrBelow);
	}
}
