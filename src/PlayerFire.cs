using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Inspector values only: the projectile speed multiplier and the next ball's colour.
/// </summary>
public class PlayerFire : MonoBehaviour {

	// Speed multiplier for the projectile
	public float fireStrength = 500;
	
	// The color of the next ball coming out of the cannon
	public Color nextColor = Color.red;
}
