/*
 * Draws a text label, taken from Asset when set or else from Text, using the skin's label style
 * adjusted for font, alignment and wrapping, with an optional drop shadow and optional sizing of
 * the control to its text.
 */
using UnityEngine;

public class UI_Label : UI_Control 
{
	public string	Text		=	"UI_Label";
	public TextAsset	Asset;
	
	public AutoSizeMode AutoSize	=	AutoSizeMode.kNone;
	
	public TextAnchor	Alignment	=	TextAnchor.MiddleCenter;
	
	public Font		Font;
	
	public bool WordWrap			=	false;
	
	public Vector2 DropShadowOffset	=	new Vector2(0, 0);
	public Color	DropShadowColour	= Color.black;
	
	// ===================================================
		
	protected override void ControlStart()
	{
		ManagerInf.RequiresDraw = true;
	}
	
	protected override void ControlOnDraw()
	{
		GUIStyle style = GUI.skin.label;
		
		if(Font) 
		{ 
			style.font = Font; 
		}
		
		style.alignment = Alignment;
		style.wordWrap = WordWrap;
		
		string textToDraw = Text;
		if(Asset)
		{
			textToDraw = Asset.text;
		}
		
		if(textToDraw != null)
		{
			// A backslash in the text acts as a line break; the size is measured on the broken lines.
			textToDraw = textToDraw.Replace('\\', '\n');
			
			if(AutoSize != AutoSizeMode.kNone)
			{
				float height = style.CalcHeight(new GUIContent(textToDraw), ControlRect.width);
				
				Vector2 size = style.CalcSize(new GUIContent(textToDraw)); 
				
				// kBoth takes the text's natural width and height; kVerticalOnly keeps the current
				// width and takes the height of the text wrapped to it. Both rects are set so this
				// draw and later layouts use the new size.
				float w = AutoSize == AutoSizeMode.kBoth ? size.x : ControlRect.width;
						 
				ControlPlacement.width = w;
				ControlRect.width = w;
					
				float h = AutoSize == AutoSizeMode.kBoth ? size.y : height;

				ControlPlacement.height = h;
				ControlRect.height = h;
			}
			
			// The shadow is drawn first so the text covers it; its alpha is multiplied by the
			// current GUI alpha, and GUI.color is restored afterwards.
			if(DropShadowOffset.magnitude > 0.0f)
			{
				Rect shadowRect = ControlRect;
				shadowRect.x += DropShadowOffset.x;
				shadowRect.y += DropShadowOffset.y;
				
				Color colour = GUI.color;
				GUI.color = new Color(DropShadowColour.r, DropShadowColour.g, DropShadowColour.b, GUI.color.a * DropShadowColour.a);
				GUI.Label(shadowRect, textToDraw);
				GUI.color = colour;
			}
			
			GUI.Label(ControlRect, textToDraw);
		}
	}
	
	public enum AutoSizeMode
	{
		kNone,
		kBoth,
		kVerticalOnly
	}
}
