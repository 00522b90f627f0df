/*
 * Holds one int in a class, so every holder of an instance sees changes.
 */
using UnityEngine;

public class RefInt
{
	public int i;
	
	public RefInt(int value)
	{
		i = value;
	}
}
