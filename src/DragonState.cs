using UnityEngine;

/// <summary>
/// What the dragons are doing; Retreating stops their movement and attacks.
/// </summary>
public enum DragonState
{
	Normal,
	Retreating
}
