/*
 * Decides whether a drag delta points mainly along the requested axis; kBoth accepts any
 * direction.
 */
using UnityEngine;
using System;

public class Gesture
{
    public enum GestureAxisTypes
    {
        kBoth,
        kHorizontal,
        kVertical
    }

    public static bool CheckGesture(Vector2 delta, GestureAxisTypes gestureAxis)
    {
        // Normalizing keeps the x:y ratio, so the comparisons are unchanged. A zero delta stays
        // zero and, like an exact diagonal, fails both strict axis tests.
        delta.Normalize();

        bool result = true;

        switch (gestureAxis)
        {
            case GestureAxisTypes.kHorizontal:
                result = Mathf.Abs(delta.x) > Mathf.Abs(delta.y);
                break;

            case GestureAxisTypes.kVertical:
                result = Mathf.Abs(delta.y) > Mathf.Abs(delta.x);
                break;
        }

        return result;
    }
}
