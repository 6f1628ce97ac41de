/*
 * Stacks child controls in name order along one axis, each after the previous one's size plus Gap.
 */
using UnityEngine;

public class UI_LineLayout : UI_BaseLayout
{
	public float Gap;
	public Direction Direction;
	
    public UI_LineLayout()
    {
    }
	
	public override void OnLayout_Children(Rect clientRect, UI_Control[] children)
	{
		// Sorts the caller's array in place.
		System.Array.Sort(children, UI_Control.CompareControlsByName);
		
		// Position stuff here
		float offsetX = 0.0f;
		float offsetY = 0.0f;
		for (int i = 0; i < children.Length; ++i)
		{
			// Place
			children[i].ControlPlacement.x = offsetX;
			children[i].ControlPlacement.y = offsetY;
			
			// Finalize
			offsetX += Direction == Direction.Horizontal ? children[i].ControlPlacement.width : 0.0f;
			// E.g. Horizontal, widths 50 and 30, Gap 5: x is 0 then 55, and y stays 0.
			offsetY += Direction == Direction.Vertical ? children[i].ControlPlacement.height : 0.0f;
			
			// Put space between each control
			offsetX += Direction == Direction.Horizontal ? Gap : 0.0f;
			offsetY += Direction == Direction.Vertical ? Gap : 0.0f;
		}
	}

}
