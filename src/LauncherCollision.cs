using UnityEngine;

/// <summary>
/// The damage a hit does to the launcher, set by the difficulty.
/// </summary>
public class LauncherCollision : MonoBehaviour
{
	public int damagePerHit = 40;
}
