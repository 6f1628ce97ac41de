/*
 * Static platform helpers. The build type is PC unless appVersion is changed, ShowWebPage logs the
 * URL and opens it, and PlayMovie only logs.
 */
using UnityEngine;

[RequireComponent(typeof(AudioClip))]
public class Platform 
{
	
	public enum appVer
	{
		IPOD = 0,
		IPAD = 1,
		PC = 2, //anything else
		MAC = 3,
		WEB = 4,
	};

	public static appVer appVersion = appVer.PC;

	public static appVer GetBuildType()
	{
		return appVersion;
	}

	public static void ShowWebPage(string url)
	{
		Debug.Log ("ShowWebPage :" + url);
		
		Application.OpenURL(url);
		
	}
	
	public static void PlayMovie(string video)
	{
		Debug.Log ("PlayMovie :" + video);
	}
	
	/// <summary>
	/// The overloads with no arguments pass "myAudioFile.wav".
	/// </summary>
	public static bool Sample_Record()
	{
		return Sample_Record ("myAudioFile.wav");
	}
	
	public static bool Sample_Record(string filename)
	{
		// Returns false without recording anything; the stop, pause and playback methods here also
		// do nothing.
		return false;
	}
	
	public static void Sample_Record_Stop()
	{
		
	}
	
	public static void Sample_Record_Pause()
	{
		
	}
	
	public static bool Sample_Playback_Recording()
	{
		return Sample_Playback_Recording ("myAudioFile.wav");
	}
	
	public static bool Sample_Playback_Recording(string filename)
	{
		return false;
	}
	
	public static void Sample_Playback_Stop()
	{
		
	}
}
