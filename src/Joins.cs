/*
 * Declares the Joins enum with three values, Fill at 0 through None at 2.
 */
using UnityEngine;

public enum Joins
{
	Fill,
	Weld,
	None
}
