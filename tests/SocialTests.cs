/*
 * Checks the score and social hooks: a Steam score upload and its ranking, Game Center sign-in and
 * achievements, a ten-row score table, and Facebook friend rows and posts. The helpers read each
 * row through its named children: TEXT_NAME, TEXT_SCORE and TEXT_POS labels and the PLY_BG
 * picture.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class SocialTests
{
	static string Text(Transform row, string child) { return row.Find(child).GetComponent<UI_Label>().Text; }

	static Texture Picture(Transform row) { return row.Find("PLY_BG").GetComponent<UI_Image>().Image; }

	[Fact]
	public void SteamUploadsABestScoreAndRanksIt()
	{
		Fresh.Prefs();
		SceneLook.Start();
		SteamPower steam = SceneLook.Steam();
		Engine.RunFrames(2);
		// Two frames after start the leaderboard is loaded and still empty.
		Assert.True(steam.ScoreDataAvailable);
		Assert.Empty(steam.HighScores);

		steam.PostScore(4200);
		Engine.RunFrames(2);
		Assert.Single(steam.HighScores);
		// The only score posted ranks first.
		Assert.Equal(1, steam.HighScores[0]._Rank);
		Assert.Equal(4200, steam.HighScores[0]._Score);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GameCenterSignsInAndReportsTheAchievement()
	{
		Fresh.Prefs();
		SceneLook.Start();
		new GameObject("GameCenter").AddComponent<GameCenter>();
		Engine.RunFrames(1);
		Assert.True(Social.localUser.authenticated);
		IAchievement[] got = null;
		// Here the callback runs before LoadAchievements returns, so got is already set on the
		// next line.
		Social.LoadAchievements(a => got = a);
		Assert.True(Assert.Single(got).completed);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AScoreTableResetRebuildsItsTenRows()
	{
		Fresh.Prefs();
		SceneLook.Start();
		GetHighScoresFromGC table = SceneLook.ScoreTable();
		Engine.RunFrames(1);
		Assert.Equal(10, table.transform.childCount);

		table.ResetTable();
		Engine.RunFrames(1);
		// A reset still leaves ten rows, so the old rows are replaced rather than added to.
		Assert.Equal(10, table.transform.childCount);
		Assert.Equal("TestPlayer9", Text(table.transform.Find("Pos_9"), "TEXT_NAME"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FacebookTableShowsThePostedBestAndAFriend()
	{
		Fresh.Prefs();
		SceneLook.Start();
		Texture2D face = new Texture2D(8, 8) { name = "Face" }, on = new Texture2D(8, 8) { name = "On" };
		FB.SetUser("200", "Ann Lee", 300, face);
		GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>().BestScore = 500;
		new GameObject("UI_Manager").AddComponent<UI_Manager>();
		GetFBScoresOfficial table = SceneLook.FBTable(null);
		SetFBState state = SceneLook.FBState(on, null);
		Engine.RunFrames(1);
		// Before login the state label offers to connect.
		Assert.Equal("Connect to FaceBook", state.pText.Text);

		GameObject.FindGameObjectWithTag("FBManager").GetComponent<FBOfficial>().LoginToFacebook();
		Engine.RunFrames(2);
		// Rows are named with two-digit positions, with the local player first.
		Assert.Equal(new[] { "Pos_01", "Pos_02" }, new[] { table.transform.GetChild(0).name, table.transform.GetChild(1).name });
		Transform first = table.transform.Find("Pos_01"), second = table.transform.Find("Pos_02");
		// The local row shows BestScore, 500, ahead of the friend's 300.
		Assert.Equal(new[] { "Local", "500", "01" }, new[] { Text(first, "TEXT_NAME"), Text(first, "TEXT_SCORE"), Text(first, "TEXT_POS") });
		// Only the first name of "Ann Lee" is shown.
		Assert.Equal(new[] { "Ann", "300" }, new[] { Text(second, "TEXT_NAME"), Text(second, "TEXT_SCORE") });
		Assert.Same(face, Picture(second));
		Assert.Equal("Disconnect from FaceBook", state.pText.Text);
		// Once connected, the state control draws its On texture.
		Assert.Contains(Engine.Drawn, d => d.StartsWith("DrawTexture On"));

		FBOfficial fb = GameObject.FindGameObjectWithTag("FBManager").GetComponent<FBOfficial>();
		fb.Challenge();
		fb.Brag();
		// Posts are kept in call order. The challenge goes to the friend's id and the brag carries
		// the best score.
		Assert.Equal(new[] { "200" }, FB.Posts[0].To);
		Assert.Equal("I just scored 500!", FB.Posts[1].Message);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SteamNotRunningLeavesTheScoresEmpty()
	{
		Fresh.Prefs();
		SceneLook.Start();
		// This is set before SteamPower is created, so its start finds no client.
		SteamAPI.ClientRunning = false;
		SteamPower steam = SceneLook.Steam();
		Engine.RunFrames(4);
		Assert.False(steam.ScoreDataAvailable);
		Assert.Empty(steam.HighScores);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FacebookLoggedOutHidesTheBusyIconAndBuildsNoRows()
	{
		Fresh.Prefs();
		SceneLook.Start();
		GetFBScoresOfficial table = SceneLook.FBTable(null);
		UI_Image busy = GameObject.FindGameObjectWithTag("WIFI_BusyIcon").GetComponent<UI_Image>();
		Engine.RunFrames(2);
		Assert.False(busy.IsVisible);
		// Without a login no rows are built.
		Assert.Equal(0, table.transform.childCount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FacebookFriendWithoutAPictureGetsTheDefault()
	{
		Fresh.Prefs();
		SceneLook.Start();
		Texture2D none = new Texture2D(8, 8);
		FB.SetUser("200", "Ann Lee", 300, null);
		GetFBScoresOfficial table = SceneLook.FBTable(none);
		Engine.RunFrames(1);
		GameObject.FindGameObjectWithTag("FBManager").GetComponent<FBOfficial>().LoginToFacebook();
		Engine.RunFrames(1);
		// A friend with no picture gets the texture passed to FBTable.
		Assert.Same(none, Picture(table.transform.Find("Pos_01")));
		Assert.Empty(Engine.Exceptions);
	}
}
