using System;
using UnityEngine;

public class TextToIndex : MonoBehaviour
{
	public UI_ScrollControl[] IndexControls;

	public UI_Label TextControl;

	private void Update()
	{
		if (this.TextControl == null)
		{
			return;
		}
		string text = this.TextControl.Text;
		// Runs every frame. Each character must be a digit or int.Parse throws. Controls past the
		// text length keep their index.
		for (int i = 0; i < this.IndexControls.Length; i++)
		{
			UI_ScrollControl uI_ScrollControl = this.IndexControls[i];
			if (i < text.Length)
			{
				if (uI_ScrollControl != null)
				{
					char c = text[i];
					int num = int.Parse(c.ToString());
					uI_ScrollControl.Index = num;
				}
			}
		}
	}
}
