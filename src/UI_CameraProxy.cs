using UnityEngine;

public class UI_CameraProxy : UI_Control 
{
	public Camera ProxyCamera;

	/// <summary>
	/// Starts the camera proxy.
	/// </summary>
	protected override void ControlStart()
	{
		// Disable proxycamera rendering
		if (ProxyCamera != null)
		{
			// The camera is disabled so it does not render on its own. It renders only when this
			// control draws.
			ProxyCamera.enabled = false;
		}
		
		// Request draw cycle
		ManagerInf.RequiresDraw = true;
	}
	
	/// <summary>
	/// Perform drawing
	/// </summary>
	protected override void ControlOnDraw()
	{
		// Manually render the camera
		if (ProxyCamera != null)
		{
			// Manual render the camera
			ProxyCamera.Render();
		}
	}
}
