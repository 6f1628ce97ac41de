using UnityEngine;

// A button that flips between on and off with each click, showing ActiveImage while on
public class UI_ToggleButton : UI_Button
{
	public bool On = false;

	// Mirrors UI_Button's press state, so the toggle flips only when the click fires
	private bool Held = false;

	protected override UI_Control ControlOnInput()
	{
		Event ev = Event.current;
		bool Contains = ClientRect.Contains(ev.mousePosition);
		bool Press = ev.type == EventType.MouseDown && Contains;
		if (Press && !Held)
		{
			On = !On;
		}
		Held = Press || (Held && ev.type != EventType.MouseUp && Contains);

		// Fires the click event as UI_Button does
		return base.ControlOnInput();
	}

	protected override void ControlOnDraw()
	{
		if (!Transparent)
		{
			Texture2D buttonTexture = On ? ActiveImage : NormalImage;
			if (buttonTexture)
			{
				DrawingUtil.DrawTexture(ControlRect, buttonTexture, ((ScaleImage) ? DrawingUtil.DrawMode.Stretch : DrawingUtil.DrawMode.Align));
			}
		}
	}
}
