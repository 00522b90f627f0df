/*
 * Declares the HitType enum with six values, CONCRETE at 0 through GENERIC at 5.
 */
using UnityEngine;

public enum HitType
{
    CONCRETE,
    WOOD,
    METAL,
    OLD_METAL,
    GLASS,
    GENERIC
}
