/*
 * Declares RootMotionComputationMode with three values, ZTranslation at 0 through
 * TranslationAndRotation at 2.
 */
using UnityEngine;

public enum RootMotionComputationMode
{
    ZTranslation,
    XZTranslation,
    TranslationAndRotation
}
