/*
 * One call returns a rect for the control from both rects; the other places its UI_Control
 * children.
 */
using UnityEngine;

public interface ILayout
{
	Rect OnLayout_Self(Rect clientRect, Rect controlRect);
	void OnLayout_Children(Rect clientRect, UI_Control[] children);
}
