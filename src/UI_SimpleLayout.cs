using UnityEngine;

public class UI_SimpleLayout : UI_BaseLayout
{
	// Variables
	public float HMargin;
	public float VMargin;

	// Variables
	public bool UseSimpleAnchor = false;
	public bool UseCustomAnchor = false;
	public LayoutAnchor SimpleAnchor = LayoutAnchor.MiddleCenter;
	public bool CustomAnchorInit = false;
	public Rect CustomAnchorClientRect;
	public bool CustomAnchorLeft;
	public bool CustomAnchorTop;
	public bool CustomAnchorRight;
	public bool CustomAnchorBottom;

    public UI_SimpleLayout()
    {
    }

	/// <summary>
	/// Called when a layout pass is being made
	/// </summary>
	/// <param name="clientRect">Client rectangle (virtual space)</param>
	public override Rect OnLayout_Self(Rect clientRect, Rect controlRect)
	{
		// Original rect
		Rect l = controlRect;
		
		// Apply the requested anchoring
		if (UseSimpleAnchor)
		{
			// If both anchor modes are set, the custom anchor result replaces this one.
			l = ApplySimpleAnchor(clientRect, controlRect);
		}

		// Apply the requested anchoring
		if (UseCustomAnchor)
		{
			l = ApplyCustomAnchor(clientRect, controlRect);
		}
		else
		{
			// Turning the custom anchor off clears its init flag, so the next time it is turned on
			// it re-captures its baseline instead of applying a stale delta.
			CustomAnchorInit = false;
		}
		
		// Result
		return l;
	}

	/// <summary>
	/// Applies default layout
	/// </summary>
	/// <param name="clientRect">Client rect.</param>
	private Rect ApplySimpleAnchor(Rect clientRect, Rect controlRect)
	{
		// Substract from height & width both margins
		clientRect.width -= HMargin * 2.0f;
		clientRect.height -= VMargin * 2.0f;

		// Offset
		float calcX = 0.0f, calcY = 0.0f;

		// Calculate
		switch (SimpleAnchor)
		{
			// Horizontally centered?
			case LayoutAnchor.UpperCenter:
			case LayoutAnchor.MiddleCenter:
			case LayoutAnchor.LowerCenter:
				// Left-aligned anchors fall through both switches and keep 0 on that axis.
				calcX = (clientRect.width / 2) - (controlRect.width / 2);
				break;
			// Align right
			case LayoutAnchor.UpperRight:
			case LayoutAnchor.MiddleRight:
			case LayoutAnchor.LowerRight:
				calcX = clientRect.width - controlRect.width;
				break;
		}
		
		// Calculate Y
		switch (SimpleAnchor)
		{
			// Vertically centered?
			case LayoutAnchor.MiddleLeft:
			case LayoutAnchor.MiddleCenter:
			case LayoutAnchor.MiddleRight:
				calcY = (clientRect.height / 2) - (controlRect.height / 2);
				break;
			// Align bottom
			case LayoutAnchor.LowerLeft:
			case LayoutAnchor.LowerCenter:
			case LayoutAnchor.LowerRight:
				calcY = clientRect.height - controlRect.height;
				break;
		}
		
		// Perform the final layout
		Rect l = new Rect(calcX, calcY, controlRect.width, controlRect.height);
		
		// Apply margins
		l.x += HMargin;
		l.y += VMargin;
		
		// Result
		return l;
	}	
	
	/// <summary>
	/// Applies custom layout anchoring
	/// </summary>
	/// <param name="clientRect">Client rect.</param>
	private Rect ApplyCustomAnchor(Rect clientRect, Rect controlRect)
	{
		// The first pass only records the client rect as a baseline and returns the rect
		// unchanged. Later passes apply the change in client size since the previous pass.
		if (!CustomAnchorInit)
		{
			CustomAnchorClientRect = clientRect;
			CustomAnchorInit = true;
			return controlRect;
		}
		
		// Width
		float widthDelta = clientRect.width - CustomAnchorClientRect.width;
		if (widthDelta != 0.0f)
		{
			// Handle
			if (CustomAnchorRight && CustomAnchorLeft)
			{
				// Resize from left edge
				controlRect.width += widthDelta;
			}
			else 
			if (CustomAnchorRight)
			{
				// Display from right edge
				controlRect.x += widthDelta;
			}
		}

		// Height
		float heightDelta = clientRect.height - CustomAnchorClientRect.height;
		if (heightDelta != 0.0f)
		{
			// Handle
			if (CustomAnchorBottom && CustomAnchorTop)
			{
				// Resize from top edge
				controlRect.height += heightDelta;
			}
			else 
			if (CustomAnchorBottom)
			{
				// Display from bottom edge
				controlRect.y += heightDelta;
			}
		}

		// Apply clienrect
		CustomAnchorClientRect = clientRect;
		
		// Result
		return controlRect;
	}
}
