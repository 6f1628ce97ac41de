using UnityEngine;

public class UI_Border : UI_Control 
{
	// Variables
	public Texture2D TL;
	public Texture2D L;
	public Texture2D BL;
	public Texture2D B;
	public Texture2D BR;
	public Texture2D R;
	public Texture2D TR;
	public Texture2D T;
	public Texture2D Fill;
	
	// Control this widget will use for bounding border
	public UI_Control BindTo = null;
	public int ContentOffsetX = 0;
	public int ContentOffsetY = 0;
	public Rect fbr;

	public UI_Border()
	{
	}
	

	/// <summary>
	/// Starts UI_Border.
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
		// The border is drawn around the content rect, outside it. Corners and bars extend beyond
		// cr by their own texture sizes.
		Rect cr = new Rect(ControlRect);
		if (BindTo)
		{
			cr = BindTo.ControlPlacement;
			// The offset shifts the origin and shrinks the size by the same amount, clamped at
			// zero, so the far edges stay where they were. For example, placement (10,10,100,50)
			// with offset 5 gives (15,15,95,45).
			cr = new Rect(cr.x + ContentOffsetX, cr.y + ContentOffsetY,
					      Mathf.Max(cr.width - ContentOffsetX, 0),
						  Mathf.Max(cr.height - ContentOffsetY, 0));
			// The last bound rect is kept in a public field for other code to read.
			fbr = cr;
		}
		
		// Draw backing
		// Top Left Corner
		if (TL)
		{
			DrawPiece(TL, new Rect(cr.xMin - TL.width, cr.yMin - TL.height, TL.width, TL.height));
		}
		
		// Left Bar
		if (L)
		{
			DrawPiece(L, new Rect(cr.xMin  - L.width, cr.yMin, L.width, cr.height));
		}
		
		// Bottom Left Corner
		if (BL)
		{
			DrawPiece(BL, new Rect(cr.xMin - BL.width, cr.yMax, BL.width, BL.height));
		}
		
		// Bottom Bar
		if (B)
		{
			DrawPiece(B, new Rect(cr.xMin, cr.yMax, cr.width, B.height));
		}
		
		// Bottom Right
		if (BR)
		{
			DrawPiece(BR, new Rect(cr.xMax, cr.yMax, BR.width, BR.height));
		}
		
		// Right Bar
		if (R)
		{
			DrawPiece(R, new Rect(cr.xMax, cr.yMin, R.width, cr.height));
		}
		
		// Top right
		if (TR)
		{
			DrawPiece(TR, new Rect(cr.xMax, cr.yMin - TR.height, TR.width, TR.height));
		}
		
		// Top bar
		if (T)
		{
			DrawPiece(T, new Rect(cr.xMin, cr.yMin - T.height, cr.width, T.height));
		}
		
		// Draw fill
		if (Fill)
		{
			DrawPiece(Fill, cr);
		}
	}
	
	/// <summary>
	/// Draws a border piece
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="r">Rect.</param>
	private void DrawPiece(Texture2D texture, Rect r)
	{
		if (texture)
		{
			GUI.DrawTexture(r, texture, ScaleMode.StretchToFill);
		}
	}
}
