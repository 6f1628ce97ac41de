using UnityEngine;

public class UI_Box : UI_Control 
{
	/// <summary>
	/// Starts UI_Box.
	/// </summary>
	protected override void ControlStart()
	{
		// Request draw cycle
		ManagerInf.RequiresDraw = true;
	}
	
	/// <summary>
	/// Perform drawing
	/// </summary>
	protected override void ControlOnDraw()
	{
		// The box uses the skin's box style and has no label.
		GUI.Box(ControlRect, string.Empty, GUI.skin.box);
	}
}
