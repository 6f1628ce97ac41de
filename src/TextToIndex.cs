/*
 * Each frame, reads each label character as a digit into the matching scroll control's Index; a
 * non-digit character makes int.Parse throw.
 */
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
		for (int i = 0; i < this.IndexControls.Length; i++)
		{
			UI_ScrollControl control = this.IndexControls[i];
			if (i < text.Length)
			{
				if (control != null)
				{
					control.Index = int.Parse(text[i].ToString());
				}
			}
		}
	}
}
