using UnityEngine;

/// <summary>
/// Static device settings; uniqueIdentifier is a fixed string.
/// </summary>
public class iPhoneSettings
{
	public static string uniqueIdentifier = "DummyClass";
	
	public static iPhoneScreenOrientation screenOrientation;
	
	static public bool screenCanDarken;
	
}
