/*
 * Default ILayout that returns the control's rectangle unchanged and does nothing to children;
 * subclasses override the virtual methods.
 */
using UnityEngine;

public class UI_BaseLayout : MonoBehaviour, ILayout
{
    public virtual Rect OnLayout_Self(Rect clientRect, Rect controlRect)
    {
        return controlRect;
    }

    public virtual void OnLayout_Children(Rect clientRect, UI_Control[] children)
    {
    }
}
