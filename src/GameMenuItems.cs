/*
 * Declares the internal int-backed GameMenuItems enum: RESUME 0, RESTART 1, EXIT 2, PLAY_AGAIN 3.
 */
using UnityEngine;

internal enum GameMenuItems : int
{
    RESUME = 0,
    RESTART,
    EXIT,
    PLAY_AGAIN
}
