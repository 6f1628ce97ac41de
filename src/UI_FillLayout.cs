using UnityEngine;

public class UI_FillLayout : UI_BaseLayout
{
	// Variables
	public FillPlacement FillMode = FillPlacement.All;

    public UI_FillLayout()
    {
    }

	/// <summary>
	/// Called when a layout pass is being made
	/// </summary>
	/// <param name="clientRect">Client rectangle (virtual space)</param>
	public override Rect OnLayout_Self(Rect clientRect, Rect controlRect)
	{
		// Apply the requested anchoring
		Rect controlPlacement = ApplyFillLayout(clientRect, controlRect);
		
		// Result
		return controlPlacement;
	}
	
	/// <summary>
	/// Applies the fill layout mode
	/// </summary>
	/// <param name="clientRect">Client rect.</param>
	private Rect ApplyFillLayout(Rect clientRect, Rect controlRect)
	{
		// Placement is relative to the client rect's origin, so x and y start at zero; any mode
		// other than the four edges keeps the full client size.
		float x = 0, y = 0;
		float w = clientRect.width;
		float h = clientRect.height;
		
		// Apply fill
		switch (FillMode)
		{
			case FillPlacement.Top:
				h = controlRect.height;
				break;
			case FillPlacement.Bottom:
				h = controlRect.height;
				// Bottom edge: with a client height of 600 and a control height of 50, the control
				// sits at y = 550.
				y = clientRect.height - h;
				break;
			case FillPlacement.Left:
				w = controlRect.width;
				break;
			case FillPlacement.Right:
				w = controlRect.width;
				// Right edge: a 200-wide control in an 800-wide client sits at x = 600.
				x = clientRect.width - w;
				break;
		}
		
		// Perform the fill layout
		Rect l = new Rect(x, y, w, h);
		return l;
	}
}
