/*
 * Counts frames and rewrites its label text with the average frames per second once each
 * updateInterval of real time has passed.
 */
using UnityEngine;

/**
	UI_FPSLabel
	Maintained counter for frames per second updated on a specific interval	
*/

public class UI_FPSLabel : UI_Label
{
	public float updateInterval = 0.5f;

	private double lastInterval;
	private int frames = 0;
	private float fps;
		
	protected override void ControlStart()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		ManagerInf.RequiresDraw = true;
		ManagerInf.RequiresUpdate = true;	
	}

	protected override void ControlOnUpdate()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;		
		if (timeNow > lastInterval + updateInterval)
		{		 
						
			// e.g. 30 frames over 0.5 s gives 60, shown as "FPS: 60".
			fps = (float)(frames / (timeNow - lastInterval));
			
			frames = 0;
			lastInterval = timeNow;

			Text = "FPS: " + fps.ToString("f0");
		}

	}
}
