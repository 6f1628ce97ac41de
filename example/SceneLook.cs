// The host's part for the scene look, timers and music (J13, J14) and for the leaderboards and social scripts
// (J12): creates the objects those scripts look up, by name and tag, as the scenes and prefabs would hold them.
using System;
using System.Reflection;
using Steamworks;
using UnityEngine;

public static class SceneLook
{
	// A fresh engine and outside services; each loaded scene holds the progress store and what build adds.
	public static void Start(Action<string> build = null)
	{
		Engine.Reset();
		SteamAPI.Reset();
		FB.Reset();
		Engine.SceneBuilder = delegate(string scene) { Scenes.AddManagers(); if (build != null) build(scene); };
		Engine.LoadScene("Look");
	}

	// The race board as Environment reads it, with its user playing; the race itself is not run.
	public static void Playing()
	{
		RacerBoard board = new GameObject("Board").AddComponent<RacerBoard>();
		board.enabled = false;
		typeof(RacerBoard).GetField("mUserPlaying", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(board, true);
	}

	// The clock (AM2PM) from the given hour; a game day passes in 86.4 seconds (1000 game seconds a second).
	public static Environment Clock(int hour, params TimeAnimation[] animations)
	{
		Environment env = new GameObject("AM2PM").AddComponent<Environment>();
		env.ClockHoursOffset = hour;
		env.DayCycleMinutes = 1.44f;
		env.Animations = animations;
		return env;
	}

	// The title music as each scene holds it.
	public static void Music(string scene)
	{
		GameObject music = new GameObject("Music_Title");
		music.tag = "MUSIC";
		music.AddComponent<TitleMusic>();
	}

	// A UI manager and a button at (0, 0, 100, 50) whose click goes to the ISimpleEvent beside it.
	public static GameObject Button()
	{
		new GameObject("UI_Manager").AddComponent<UI_Manager>();
		GameObject button = new GameObject("Button");
		button.AddComponent<UI_Button>().ControlPlacement = new Rect(0, 0, 100, 50);
		return button;
	}

	public static SteamPower Steam()
	{
		GameObject steam = new GameObject("Steam");
		steam.tag = "Steam";
		return steam.AddComponent<SteamPower>();
	}

	// A score row prefab: TEXT_POS, TEXT_NAME, TEXT_SCORE and the picture PLY_BG.
	public static GameObject ScoreRow()
	{
		Engine.CreatingAssets = true;
		GameObject row = new GameObject("HiScore");
		row.AddComponent<UI_Container>();
		foreach (string label in new[] { "TEXT_POS", "TEXT_NAME", "TEXT_SCORE" })
			Scenes.Make(label, null, row).AddComponent<UI_Label>();
		Scenes.Image("PLY_BG", row);
		Engine.CreatingAssets = false;
		return row;
	}

	// The leaderboard table with its period and friends tabs.
	public static GetHighScoresFromGC ScoreTable()
	{
		GameObject go = new GameObject("GCScores");
		go.SetActive(false);
		GetHighScoresFromGC table = go.AddComponent<GetHighScoresFromGC>();
		table.HiScorePrefab = ScoreRow();
		table.TodayButton = new GameObject("BUTTON_Today").AddComponent<UI_ToggleButton>();
		table.WeekButton = new GameObject("BUTTON_Week").AddComponent<UI_ToggleButton>();
		table.AllButton = new GameObject("BUTTON_All").AddComponent<UI_ToggleButton>();
		table.FriendButton = new GameObject("BUTTON_Friends").AddComponent<UI_ToggleButton>();
		go.SetActive(true);
		return table;
	}

	// The Facebook score table with the FB manager and the busy icon (shown).
	public static GetFBScoresOfficial FBTable(Texture2D defaultPicture)
	{
		GameObject manager = new GameObject("FBManager");
		manager.tag = "FBManager";
		manager.AddComponent<FBOfficial>();
		Scenes.Image("WIFI_BusyIcon", null).tag = "WIFI_BusyIcon";
		GetFBScoresOfficial table = new GameObject("FBScores").AddComponent<GetFBScoresOfficial>();
		table.HiScorePrefabFB = ScoreRow();
		table.DefaultPicture = defaultPicture;
		return table;
	}

	// The login state: its text, the login button and the FB_LoginText label.
	public static SetFBState FBState(Texture2D on, Texture2D off)
	{
		GameObject result = new GameObject("FB_LoginText");
		result.tag = "FB_LoginText";
		result.AddComponent<UI_Label>();
		SetFBState state = new GameObject("FBState").AddComponent<SetFBState>();
		state.pText = new GameObject("Text").AddComponent<UI_Label>();
		state.pButton = new GameObject("Login").AddComponent<UI_TouchArea>();
		state.pButton.ActiveImage = on;
		state.pButton.NormalImage = off;
		return state;
	}
}
