using UnityEngine;

/// <summary>
/// Four static autorotation flags, each false until some code sets it.
/// </summary>
public class iPhoneKeyboard {

	public static bool autorotateToPortrait;

	public static bool autorotateToPortraitUpsideDown;

	public static bool autorotateToLandscapeLeft;

	public static bool autorotateToLandscapeRight;
}
