/*
 * Shifts a point in place by the share of a width and height that a LayoutAnchor names: half for
 * Center/Middle, the full size for Right/Lower, nothing for Left/Upper.
 */
using UnityEngine;

// Layout helpers
public class LayoutUtil
{
    public static void ApplyAnchor(ref float x, ref float y, float w, float h, LayoutAnchor anchor, bool invert)
    {
        // invert reverses the offset. Starting at (10,10), MiddleCenter with w=100 and h=40 gives
        // (60,30), or (-40,-10) when inverted.
        float sign = invert ? -1f : 1f;

        switch (anchor)
        {
            case LayoutAnchor.UpperCenter:
            case LayoutAnchor.MiddleCenter:
            case LayoutAnchor.LowerCenter:
                x += (w / 2f) * sign;
                break;

            case LayoutAnchor.UpperRight:
            case LayoutAnchor.MiddleRight:
            case LayoutAnchor.LowerRight:
                x += (w) * sign;
                break;
        }

        // The vertical offset is picked separately from the horizontal one, so each anchor
        // combines one choice from each switch.
        switch (anchor)
        {
            case LayoutAnchor.MiddleLeft:
            case LayoutAnchor.MiddleCenter:
            case LayoutAnchor.MiddleRight:
                y += (h / 2f) * sign;
                break;

            case LayoutAnchor.LowerLeft:
            case LayoutAnchor.LowerCenter:
            case LayoutAnchor.LowerRight:
                y += (h) * sign;
                break;
        }
    }
}
