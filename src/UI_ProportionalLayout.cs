using UnityEngine;

public class UI_ProportionalLayout : UI_BaseLayout
{
	// Variables
	public Vector2 Location = new Vector2(-1, -1); // Center if set to -1, -1
	public LayoutAnchor Anchor = LayoutAnchor.MiddleCenter;
	public ScaleTracking ScaleTrack = ScaleTracking.None;
	public float ContainerNormalValue = 0.0f;
	public float ContainerNormalSecondaryValue = 0.0f;
	public float NormalWidth = 0.0f;
	public float NormalHeight = 0.0f;
	public UI_Control ScaleTrackControl = null;
	
    public UI_ProportionalLayout()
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
		
		// Default to center location
		if (Location == new Vector2(-1, -1))
		{
			// Location is stored as a fraction of the client size, taken from the control's
			// current centre. It then persists, so later passes skip this branch.
			Location.x = (controlRect.x + controlRect.width / 2.0f) / clientRect.width;
			Location.y = (controlRect.y + controlRect.height / 2.0f) / clientRect.height;
		}
		
		// Figure out scale
		float containerScaleFactor = 1;
		float parentScaleFactor = 1;
		if (ScaleTrack != ScaleTracking.None)
		{
			// We only want to compute this once
			if (ContainerNormalValue == 0.0f && ContainerNormalSecondaryValue == 0.0f)
			{
				switch (ScaleTrack)
				{
					case ScaleTracking.kContainerHorizontal:
						ContainerNormalValue = clientRect.width;
						ContainerNormalSecondaryValue = clientRect.height;
						break;
					case ScaleTracking.kContainerVertical:
						ContainerNormalValue = clientRect.height;
						ContainerNormalSecondaryValue = clientRect.width;
						break;
				}
				NormalWidth = l.width;
				NormalHeight = l.height;
			}
		}
		else
		{
			// With tracking off, the captured reference is cleared, so turning tracking back on
			// later captures a fresh one.
			ContainerNormalValue = 0;
			ContainerNormalSecondaryValue = 0;
			NormalWidth = 0;
			NormalHeight = 0;
		}
		
		// Create the scale math
		float scaleX = 1;
		float scaleY = 1;
		if (ContainerNormalValue > 0)
		{
			switch (ScaleTrack)
			{
				case ScaleTracking.kContainerHorizontal:
					containerScaleFactor = (clientRect.width / ContainerNormalValue);
					parentScaleFactor = (clientRect.height / ContainerNormalSecondaryValue);
					// Only the axis opposite the tracked one is rescaled. When the client keeps
					// its proportions the ratio is 1; if the width doubles but the height stays
					// the same, scaleY becomes 2.
					scaleY = containerScaleFactor / parentScaleFactor;
					break;
				case ScaleTracking.kContainerVertical:
					containerScaleFactor = (clientRect.height / ContainerNormalValue);
					parentScaleFactor = (clientRect.width / ContainerNormalSecondaryValue);
					scaleX = containerScaleFactor / parentScaleFactor;
					break;
			}
		}

		// Applies the Scale magic
		float actualScale = containerScaleFactor;
		// When a tracking control is set, the scale is handed to it and this rect keeps its
		// reference size, so scaling is not applied twice.
		if (ScaleTrackControl != null)
		{
			ScaleTrackControl.Scale = containerScaleFactor;
			actualScale = 1;
		}
		
		// Apply double scaling
		float calcWidth = (ScaleTrack == ScaleTracking.None ? controlRect.width : NormalWidth) * actualScale;
		float calcHeight = (ScaleTrack == ScaleTracking.None ? controlRect.height : NormalHeight) * actualScale;
		
		// Compute new position
		float calcX = (Location.x * clientRect.width * scaleX) + (clientRect.width - (clientRect.width * scaleX))/2;
		float calcY = (Location.y * clientRect.height * scaleY) + (clientRect.height - (clientRect.height * scaleY))/2;
		
		// For the position, we shift the rect so that it is anchored
		LayoutUtil.ApplyAnchor(ref calcX, ref calcY, calcWidth, calcHeight, Anchor, true);
		
		// Apply it
		l = new Rect(calcX, calcY, calcWidth, calcHeight);
		
		// Result
		return l;
	}
}
