/*
 * Declares the LineType enum with Continuous at 0 and Discrete at 1.
 */
using UnityEngine;

public enum LineType { Continuous, Discrete }
