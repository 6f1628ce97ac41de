/*
 * Draws one label at the current Index from either TextAssets or TextStrings, as Mode selects, and
 * takes the item count from the same array.
 */
using UnityEngine;

public class UI_LabelList : UI_ContentList 
{
	public SourceMode Mode;
	
	public TextAsset[] TextAssets;
	public string[] TextStrings;
	
	protected override void ControlOnDraw()
	{
		string text = (Mode == SourceMode.AssetMode) ? TextAssets[Index].text : TextStrings[Index];
		GUI.Label(ControlRect, text);
	}
	
	protected override int NumItems()
	{
		int result = (Mode == SourceMode.AssetMode) ? TextAssets.Length : TextStrings.Length;
		
		return result;
	}
	
	public enum SourceMode
	{
		AssetMode,
		StringMode
	}
}
