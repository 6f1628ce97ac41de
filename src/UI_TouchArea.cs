using UnityEngine;

// A press area that fires like UI_Button; TurnOn/TurnOff choose ActiveImage or NormalImage
public class UI_TouchArea : UI_Button
{
	private bool On = false;

	public void TurnOn()
	{
		On = true;
	}

	public void TurnOff()
	{
		On = false;
	}

	protected override void ControlOnDraw()
	{
		if (!Transparent)
		{
			Texture2D areaTexture = On ? ActiveImage : NormalImage;
			if (areaTexture)
			{
				DrawingUtil.DrawTexture(ControlRect, areaTexture, ((ScaleImage) ? DrawingUtil.DrawMode.Stretch : DrawingUtil.DrawMode.Align));
			}
		}
	}
}
