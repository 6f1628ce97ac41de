using UnityEngine;
using System.Collections.Generic;

// Sits on the object tagged FBManager. Signs the player in and out of Facebook, posts the best score and
// reads the app's scores (the player's and friends') with each user's picture, and sends the Challenge
// (app request) and Brag (feed post) of UI_CommonEvents.
public class FBOfficial : MonoBehaviour {

	// The app's scores, best first: each a Dictionary<string, object> with "score" and "user" ({"name", "id"}).
	public List<object> scores;
	public bool m_bGotScores = false;
	// Profile pictures by user id; a user without one has no entry.
	public Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();

	int m_nPostedScore = 0;

	void Awake()
	{
		if (!FB.IsInitialized)
			FB.Init(OnInitComplete);
	}

	void OnInitComplete()
	{
		Debug.Log("FB.Init done, logged in => " + FB.IsLoggedIn);
	}

	// The login button: signs in when logged out, signs out when logged in.
	public void LoginToFacebook()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(LoginToFacebook);
			return;
		}

		if (FB.IsLoggedIn)
		{
			FB.Logout();
			scores = null;
			m_bGotScores = false;
			m_nPostedScore = 0;
			friendImages.Clear();
			return;
		}

		FB.Login("public_profile,user_friends,publish_actions", OnLoggedIn);
	}

	void OnLoggedIn(FBResult result)
	{
		if (result.Error != null || !FB.IsLoggedIn)
		{
			Debug.Log("FB login failed: " + result.Error);
			return;
		}
		QueryScores();
	}

	// Posts the best score if it is new, then asks for the app's scores; m_bGotScores is set when they are in.
	public void QueryScores()
	{
		m_bGotScores = false;
		if (!FB.IsLoggedIn)
			return;

		int best = BestScore();
		if (best > 0 && best != m_nPostedScore)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			form["score"] = best.ToString();
			FB.API("/me/scores", HttpMethod.POST, delegate(FBResult result) {
				if (result.Error == null)
					m_nPostedScore = best;
				else
					Debug.Log("FB score post failed: " + result.Error);
				RequestScores();
			}, form);
		}
		else
			RequestScores();
	}

	void RequestScores()
	{
		FB.API("/app/scores", HttpMethod.GET, OnScores);
	}

	void OnScores(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("FB scores failed: " + result.Error);
			return;
		}

		scores = (List<object>) result.ResultDictionary["data"];
		foreach (object obj in scores)
			RequestPicture(UserId(obj));
		m_bGotScores = true;
	}

	void RequestPicture(string id)
	{
		FB.API("/" + id + "/picture?type=square", HttpMethod.GET, delegate(FBResult result) {
			if (result.Error == null && result.Texture != null)
				friendImages[id] = result.Texture;
			else
				friendImages.Remove(id);
		});
	}

	// Asks friends on the score table (or any, picked by the player, when none are there) to beat the best score.
	public void Challenge()
	{
		List<string> friends = new List<string>();
		if (scores != null)
		{
			foreach (object obj in scores)
				if (UserId(obj) != FB.UserId)
					friends.Add(UserId(obj));
		}

		string message = "I scored " + BestScore() + ". Can you beat it?";
		FB.AppRequest(message, friends.Count > 0 ? friends.ToArray() : null, "Challenge", OnSent);
	}

	// Posts the best score to the player's feed.
	public void Brag()
	{
		string description = "I just scored " + BestScore() + "!";
		FB.Feed(FBManager.ICON_URL, "High score", description, FBManager.ICON_URL, OnSent);
	}

	void OnSent(FBResult result)
	{
		if (result.Error != null)
			Debug.Log("FB send failed: " + result.Error);
		else
			Debug.Log("FB sent");
	}

	// The user id of one entry of scores.
	static string UserId(object score)
	{
		return (string) ((Dictionary<string, object>) ((Dictionary<string, object>) score)["user"])["id"];
	}

	int BestScore()
	{
		GameObject GCManager = GameObject.FindGameObjectWithTag("GCManager");
		if (GCManager)
		{
			GameCenterR8 gcScript = GCManager.GetComponent<GameCenterR8>();
			if (gcScript)
				return gcScript.BestScore;
		}
		return 0;
	}
}
