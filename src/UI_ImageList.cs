/*
 * Draws Images[Index] across the control rect; the array length is the list's item count.
 */
using UnityEngine;

public class UI_ImageList : UI_ContentList 
{
	public Texture2D[] Images;
	
	protected override void ControlOnDraw()
	{
		Texture2D image = Images[Index];
		GUI.DrawTexture(ControlRect, image);
	}
	
	protected override int NumItems()
	{
		return Images.Length;
	}
}
