// Replacements for the water physics and image effect assets: plain stand-ins with just the members the scripts use.
using UnityEngine;

public class BuoyancyForce : MonoBehaviour
{
	public bool buoyancyDisabledUntilWet = true;
}

public class Ocean : MonoBehaviour
{
}

public class BlurEffect : MonoBehaviour
{
}
