using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenter : MonoBehaviour
{
	static Action<bool> ar;

    void Start()
    {
        // Achievements load only after a successful sign-in, and progress is reported only after
        // they load, so a failed sign-in reports nothing.
        Social.localUser.Authenticate (delegate(bool success) {
			if (success) {
				Debug.Log("Authentication successful");
				string userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id + 
						"\nIsUnderage: " + Social.localUser.underage;
				Debug.Log (userInfo);
				Social.LoadAchievements (ProcessLoadedAchievements);
			}
			else
				Debug.Log("Authentication failed");
		});
    }
	
	// The 'success' argument is true if the user successfully authenticated to Game Center.
	void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
			
			// Request loaded achievements, and register a callback to process them in the
			// Action<IAchievement[]>
			Social.LoadAchievements (ProcessLoadedAchievements);
			
			
		}
		else
			Debug.Log ("Failed to authenticate");
	}
	

	
	// This function gets called when the LoadAchievement call completes.
	void ProcessLoadedAchievements (IAchievement[] achievements) {
		
		// Reading Length assumes the callback always passes an array, even when it is empty.
		if(achievements.Length > 0)
		{
			Debug.Log("Got " + achievements.Length + " achievement instances");
			
			string myAchievements = "My achievements:\n";
			foreach (IAchievement achievement in achievements)
				myAchievements +=
					"\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + 
						achievement.lastReportedDate + "\n";
			
			Debug.Log(myAchievements);
		}
		else {
			Debug.Log("No Acheiveemnts found....");
		}

		if (achievements.Length == 0)
			Debug.Log ("Error: no achievements found");
		else
			Debug.Log ("Got " + achievements.Length + " achievements");
		
		// You can also call into the various Achievement methods in the Social API.
		Social.ReportProgress("Racer8_100Miles", 100.0f, (bool result) => {
			if (result)
				Debug.Log ("Successfully reported achievement progress");
			else
				Debug.Log ("Failed to report achievement");
		});
		
		
	}

    void Update()
    {
	
	}
}
