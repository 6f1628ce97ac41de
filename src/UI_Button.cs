using UnityEngine;

public class UI_Button : UI_Control 
{
    // Variables
	public Texture2D NormalImage;
	public Texture2D ActiveImage;
	public MonoBehaviour OnClickHandler = null;
	public string OnClickFunction;
	public bool Transparent = false;
	public AudioClip SfxPress = null;

	/// <summary>
	/// Some button state handling
	/// </summary>
	private bool Active = false;
	public bool ScaleImage = true;

    // Constructors
    public UI_Button()
    {
    }
	
	/// <summary>
	/// Swaps the state of the button image
	/// </summary>
	/// <param name="state"></param>
	public void SwapState(bool state)
	{
		// Switching state also turns input off, so the button stops responding to clicks but is
		// still drawn.
		Active = state;
		
		// Effectively disable the button
		ManagerInf.RequiresInput = false;
		ManagerInf.RequiresDraw = true;
		ManagerInf.RequiresAudio = true;
		ManagerInf.AutoInvoke = true;
	}

	/// <summary>
	/// Called when the control starts
	/// </summary>
	protected override void ControlStart()
	{
		// Init themes
		ApplyTemplate(ref NormalImage);

		// Request input
		ManagerInf.RequiresInput = true;
		ManagerInf.RequiresDraw = true;
		ManagerInf.RequiresAudio = true;
		ManagerInf.AutoInvoke = true;
	}
	
	/// <summary>
	/// Handles input for a control.
	/// </summary>
	protected override UI_Control ControlOnInput()
	{
		// Get mouse location
        Event ev = UnityEngine.Event.current;
        Vector2 mp = ev.mousePosition;

		// Do we have an active mouse interaction?
		UI_Control c = ev.type == EventType.MouseDown && ClientRect.Contains(mp) ? this : null;
		if (ev.type == EventType.MouseDown && 
			ClientRect.Contains(mp))
		{
			// Capture input
			if (!Active)
			{
				// Request click
				PlayAudioClip(SfxPress);
				
				// Invoke event
				Invoke(OnClickHandler, OnClickFunction, new object[] {Tag});
				
				// Activate
				Active = true;
			}
		}
		else
		{
			// Deactivate on mouse up
			if (ev.type == EventType.MouseUp ||
				!ClientRect.Contains(mp))
			{
				Active = false;
			}
		}
		
		// Result
		return c;
	}
	
	/// <summary>
	/// Perform drawing
	/// </summary>
	protected override void ControlOnDraw()
	{
		if (!Transparent)
		{
			// Without an active image, the pressed state draws nothing.
			Texture2D buttonTexture = Active ? ActiveImage : NormalImage;
			if (buttonTexture)
			{
				DrawingUtil.DrawTexture(ControlRect, buttonTexture, ((ScaleImage) ? DrawingUtil.DrawMode.Stretch : DrawingUtil.DrawMode.Align));
			}
		}
	}
}
