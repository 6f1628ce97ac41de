// A stand-in for the Facebook SDK for Unity (its FB class), with only what src/FBOfficial.cs calls: a local
// sign-in service. Login signs in one local user (LocalUserId, LocalUserName). The app's scores are kept in
// memory: the local user's posted score and the friends a test seeds with SetUser; FB.API answers the
// graph paths the game asks for from them ("/app/scores", "/me/scores" POST, "/{id}/picture"), parsed as the
// SDK's JSON reader gives them (objects as Dictionary<string, object>, arrays as List<object>, numbers as long).
// Feed posts and app requests are recorded in Posts. Callbacks are invoked at once. Reset clears it all.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void InitDelegate();
public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod { GET, POST }

public class FBResult
{
	public readonly string Error;	// null on success
	public readonly Dictionary<string, object> ResultDictionary;
	public readonly Texture2D Texture;

	public FBResult(string error, Dictionary<string, object> resultDictionary, Texture2D texture)
	{
		Error = error;
		ResultDictionary = resultDictionary;
		Texture = texture;
	}
}

// A feed post (Kind "feed") or an app request (Kind "apprequest") the game sent.
public class FBPost
{
	public string Kind;
	public string[] To;
	public string Title;
	public string Message;
	public string Link;
	public string Picture;
}

public static class FB
{
	public const string LocalUserId = "100000000000001";
	public const string LocalUserName = "Local Player";

	class User
	{
		public string Name;
		public long? Score;
		public Texture2D Picture;
	}

	static readonly Dictionary<string, User> s_Users = new Dictionary<string, User>();	// the local user and friends
	public static readonly List<FBPost> Posts = new List<FBPost>();

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { return IsLoggedIn ? LocalUserId : ""; } }

	static FB() { Reset(); }

	public static void Reset()
	{
		IsInitialized = false;
		IsLoggedIn = false;
		s_Users.Clear();
		s_Users[LocalUserId] = new User { Name = LocalUserName };
		Posts.Clear();
	}

	// Seeds a user of the app: a friend, or the local user by LocalUserId. A null score means none posted.
	public static void SetUser(string id, string name, long? score, Texture2D picture)
	{
		s_Users[id] = new User { Name = name, Score = score, Picture = picture };
	}

	public static void Init(InitDelegate onInitComplete)
	{
		IsInitialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		if (!IsInitialized)
			throw new InvalidOperationException("FB.Init() has not been called");
		IsLoggedIn = true;
		Reply(callback, null, null, null);
	}

	public static void Logout()
	{
		IsLoggedIn = false;
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		if (!IsLoggedIn)
		{
			Reply(callback, "An active access token must be used to query information about the current user.", null, null);
			return;
		}
		string path = query.Split('?')[0].Trim('/');
		string[] parts = path.Split('/');
		if (method == HttpMethod.GET && path == "app/scores")
		{
			List<KeyValuePair<string, User>> scored = new List<KeyValuePair<string, User>>();
			foreach (KeyValuePair<string, User> user in s_Users)
				if (user.Value.Score.HasValue)
					scored.Add(user);
			scored.Sort((a, b) => b.Value.Score.Value.CompareTo(a.Value.Score.Value));
			List<object> data = new List<object>();
			foreach (KeyValuePair<string, User> user in scored)
			{
				Dictionary<string, object> who = new Dictionary<string, object> { { "name", user.Value.Name }, { "id", user.Key } };
				data.Add(new Dictionary<string, object> { { "user", who }, { "score", user.Value.Score.Value } });
			}
			Reply(callback, null, new Dictionary<string, object> { { "data", data } }, null);
		}
		else if (method == HttpMethod.POST && path == "me/scores")
		{
			string text;
			long score;
			if (formData == null || !formData.TryGetValue("score", out text) || !long.TryParse(text, out score))
			{
				Reply(callback, "(#100) The parameter score is required", null, null);
				return;
			}
			s_Users[LocalUserId].Score = score;
			Reply(callback, null, new Dictionary<string, object> { { "success", true } }, null);
		}
		else if (method == HttpMethod.GET && parts.Length == 2 && parts[1] == "picture")
		{
			User user;
			if (!s_Users.TryGetValue(parts[0], out user) || user.Picture == null)
				Reply(callback, "No picture for user " + parts[0], null, null);
			else
				Reply(callback, null, null, user.Picture);
		}
		else
			Reply(callback, "Unsupported request: " + method + " " + query, null, null);
	}

	public static void Feed(string link, string linkName, string linkDescription, string picture, FacebookDelegate callback)
	{
		Send(new FBPost { Kind = "feed", Title = linkName, Message = linkDescription, Link = link, Picture = picture }, callback);
	}

	// With no recipients (to == null) the player would pick friends in the SDK's dialog; the request is recorded as is.
	public static void AppRequest(string message, string[] to, string title, FacebookDelegate callback)
	{
		Send(new FBPost { Kind = "apprequest", To = to, Title = title, Message = message }, callback);
	}

	static void Send(FBPost post, FacebookDelegate callback)
	{
		if (!IsLoggedIn)
		{
			Reply(callback, "The user is not logged in", null, null);
			return;
		}
		Posts.Add(post);
		Reply(callback, null, new Dictionary<string, object> { { "id", post.Kind + "_" + Posts.Count } }, null);
	}

	static void Reply(FacebookDelegate callback, string error, Dictionary<string, object> result, Texture2D texture)
	{
		if (callback != null)
			callback(new FBResult(error, result, texture));
	}
}
