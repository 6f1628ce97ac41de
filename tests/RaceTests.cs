/*
 * Drives the race and tutorial scenes frame by frame and checks the board's score, blocks,
 * pickups, menus and saved PlayerPrefs. The helpers look up the board and score store by tag on
 * every call, so they return the live objects after a restart or a level load. PlayUntil advances
 * frames, pulls named pickups ahead of the car and restarts after each crash. Each test calls
 * Fresh.Prefs first, starts a scene or builds objects, and ends by expecting no engine exceptions.
 */
using System;
using UnityEngine;
using Xunit;

// The race (J6) and the tutorial (J7) on the example's race scene, then the rules they rest on.
public class RaceTests
{
	/// <summary>
	/// The board is looked up again on each call rather than cached, so a reloaded scene's board is
	/// found.
	/// </summary>
	static RacerBoard Board() { return GameObject.FindGameObjectWithTag("GameBoard").GetComponent<RacerBoard>(); }
	static GameCenterR8 Store() { return GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>(); }

	/// <summary>
	/// The block's world position is projected to GUI coordinates, and down and up are queued at
	/// that point. One frame handles both, so the click lands on that block.
	/// </summary>
	static void Tap(GameObject block)
	{
		Vector2 at = RaceScene.GuiPosition(Camera.main, block.transform.position);
		Engine.QueueMouse(EventType.MouseDown, at);
		Engine.QueueMouse(EventType.MouseUp, at);
		Engine.Frame();
	}

	// Plays with the example's player; a pickup of the given name is moved onto the block ahead of the car.
	static bool PlayUntil(Func<bool> done, float seconds, params string[] pickups)
	{
		RacerBoard board = Board();
		// The frame budget is seconds × 30, so 30 gives at most 900 frames. The done check runs
		// before each frame and once more on return.
		for (int i = 0; i < seconds * 30 && !done(); i++)
		{
			Engine.Frame();
			foreach (string name in pickups)
			{
				Transform p = board.BoardOthers.transform.Find(name);
				// Only a pickup more than 160 units from the car is moved, onto the block the car
				// reaches next. A pickup already near the car stays where it is.
				if (p != null && board.Car.NextCube != null && (p.position - board.Car.transform.position).magnitude > 160f)
					p.position = board.Car.NextCube.transform.position;
			}
			// A crash restarts the game, so the loop keeps playing until done or out of frames.
			if (board.Car.Crashed) board.RestartGame();
			Program.Steer(board);
		}
		return done();
	}

	// A button press reaches the button's ISimpleEvent.
	static void Press(GameObject menu, string button)
	{
		((ISimpleEvent)menu.transform.Find(button).GetComponent(typeof(ISimpleEvent))).HandleEvent();
	}

	static GameObject FreeBlock(RacerBoard board)
	{
		// This takes the first and last of the 36 blocks and returns whichever the car is not
		// nearest to, so that block is free to turn.
		GameObject under = board.Car.FindNearestObject(new GameObject[] { board.GetBlock(0), board.GetBlock(35) });
		return under == board.GetBlock(0) ? board.GetBlock(35) : board.GetBlock(0);
	}

	[Fact]
	public void ARaceScoresBlocksTakesTapsAndPickupsAndSavesTheLevel()
	{
		Fresh.Prefs();
		Scenes.Start("Race");
		Engine.RunSeconds(1.5f);
		RacerBoard board = Board();
		Assert.Equal(36, board.GetBlockListSize());
		Assert.Equal("READY", board.Status.Text);
		// The car waits at the speed set on it.
		Assert.Equal(10f, board.Car.Speed);

		GameObject block = FreeBlock(board);
		float before = block.transform.eulerAngles.y;
		Tap(block);
		// A quarter turn about the world down axis.
		Assert.Equal(270f, ((block.transform.eulerAngles.y - before) % 360f + 360f) % 360f, 1);

		// Two blocks on the odometer are expected to give 200 points.
		Assert.True(PlayUntil(() => board.Odo.Text == "000002", 30));
		Assert.Equal(200, board.mScore);
		board.RefuelFrequency = 1;
		// A collected Refuel pickup counts in FuelPickups but not in TotalRefuels.
		Assert.True(PlayUntil(() => Store().FuelPickups == 1, 60, "Refuel"));
		Assert.Equal(0, Store().TotalRefuels);

		// Flag pickups are pulled ahead until the win screen shows. Winning saves level 1, the
		// best score and the pickup count, and adds the score to TotalScore.
		Assert.True(PlayUntil(() => board.WinScreen.activeSelf, 240, "Flag"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrLevel"));
		Assert.Equal(board.mScore, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(Store().FuelPickups, PlayerPrefs.GetInt("FuelPickups"));
		Assert.Equal(board.mScore, Store().TotalScore);

		// The next level goes on with the score; a crash records the whole run once, and Restart adds no second record.
		Press(board.WinScreen, "BUTTON_NextLevel");
		Engine.RunSeconds(6f);
		// Crashed is set directly. The two frames let the board react before the totals are read.
		board.Car.Crashed = true;
		Engine.RunFrames(2);
		Assert.Equal(board.mScore, Store().TotalScore);
		Press(board.CrashedObj, "BUTTON_Restart");
		Assert.Equal(2, Store().TimesPlayed);
		Assert.Equal(Store().TotalScore, PlayerPrefs.GetInt("TotalScore"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFlagRaisesTheSpeedOneStepAndItsCheckpointWaitsForTheCarToLeave()
	{
		Fresh.Prefs();
		Scenes.Start("Race");
		RacerBoard board = Board();
		// Three flags from 30 to 90: a step of 20, ramped over one block after the first flag; swaps every 6 s.
		board.Levels = new TextAsset("30,90,3,2,1,1,Race\n");
		board.SwapFrequency = 6;
		board.SwapWarning = 0;
		Assert.True(PlayUntil(() => board.Flag1, 240));
		// The first flag lifts the minimum speed by one step: 30 + 20 = 50.
		Assert.Equal(50f, board.SpeedCtrlObj.MinCarSpeed);
		// Three frames later the car still stands on the checkpoint block.
		Engine.RunFrames(3);
		Assert.EndsWith("Checkpoint", board.Car.CurrentCube.name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheStagesLastLevelDoneLoadsTheWinScene()
	{
		Fresh.Prefs();
		Engine.Reset();
		// Both values are saved before the scene starts, so the board reads them when it loads.
		PlayerPrefs.SetInt("CurrLevel", 49);
		PlayerPrefs.SetInt("TutorialDone", 1);
		PlayerPrefs.Save();
		Scenes.Start("Race");
		// Finishing level 49 is expected to reach the Menu scene and to reset CurrLevel to 0.
		Assert.True(PlayUntil(() => Application.loadedLevelName == "Menu", 400, "Flag"));
		Assert.Equal(0, PlayerPrefs.GetInt("CurrLevel"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ATutorialHintPausesTheBoardUntilItIsClosed()
	{
		Fresh.Prefs();
		Scenes.Start("Tutorial");
		RacerBoard board = Board();
		// Within 90 seconds of play the tutorial pauses the board on its own.
		Assert.True(PlayUntil(() => board.Paused, 90));
		GameObject hint = GameObject.Find("MENU_Hint");
		Assert.NotEqual("", GameObject.FindGameObjectWithTag("TUTORIAL_HINT").GetComponent<UI_Label>().Text);
		Engine.RunSeconds(1f);
		// A second later, time is still frozen at scale 0.
		Assert.Equal(0f, Time.timeScale);

		Press(hint, "BUTTON_HintClose");
		// One frame lets the close take effect: the board is unpaused, the hint is hidden and the
		// time scale is back to 1.
		Engine.Frame();
		Assert.False(board.Paused);
		Assert.False(hint.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LevelsRowsNeedSevenFieldsAndGridPlacesTheStartBlock()
	{
		Fresh.Prefs();
		Scenes.Start("Race");
		RacerBoard board = Board();
		// Only the last row has exactly seven fields. The comment line, the six-field row and the
		// eight-field row come before it.
		board.Levels = new TextAsset("// comment\n30,40,3,3,4,5\n30,40,3,3,4,5,Race,x\n30,40,2,3,4,5,Race\n");
		// The first line gives the grid size. The single 0 sits in the fifth row and fourth
		// column, (4,3) counting from zero, and that block is expected to be named "H4 V3 Start".
		board.Grid = new TextAsset("6,6\n2,2,2,2,2,2\n2,1,1,1,1,2\n2,1,1,1,1,2\n2,1,1,1,1,2\n2,1,1,0,1,2\n2,2,2,2,2,2\n");
		Engine.Frame();
		Assert.Equal(255f, board.TargetFlags[1].Colour.a);
		Assert.Equal(1f, board.TargetFlags[2].Colour.a);
		Assert.Equal("H4 V3 Start", board.GetBlock(4, 3).name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OnlyAFullBlockNameAwayFromTheCarRotates()
	{
		Fresh.Prefs();
		Scenes.Start("Race");
		Engine.RunSeconds(1.5f);
		RacerBoard board = Board();
		GameObject free = FreeBlock(board), start = board.GetBlock(2, 1);
		float freeY = free.transform.eulerAngles.y, startY = start.transform.eulerAngles.y;
		// Neither a five-character prefix of a block name nor the block at (2,1) may change any
		// rotation.
		board.RotateBlock(free.name.Substring(0, 5));
		board.RotateBlock(start.name);
		Assert.Equal(freeY, free.transform.eulerAngles.y);
		Assert.Equal(startY, start.transform.eulerAngles.y);
		board.RotateBlock(free.name);
		Assert.NotEqual(freeY, free.transform.eulerAngles.y);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMultiplierStopsAtEightAndTheScoreAtZero()
	{
		Fresh.Prefs();
		Scenes.Start("Race");
		Engine.RunSeconds(5.5f);
		RacerBoard board = Board();
		for (int i = 0; i < 4; i++)
		{
			// Each round gets its own instance of the first bonus prefab before TakenPickup runs.
			board.mActiveBonusPrefab = (GameObject)UnityEngine.Object.Instantiate(board.BonusPrefabs[0]);
			board.TakenPickup();
			Engine.Frame();
		}
		// Four pickups leave the multiplier at x8.
		Assert.Equal("x8", board.Multiplier.Text);
		int score = board.mScore;
		board.ModifyScore(100);
		// At x8, adding 100 points raises the score by 800.
		Assert.Equal(score + 800, board.mScore);
		board.ModifyScore(-100000);
		// A loss larger than the score stops at 0 rather than going negative.
		Assert.Equal(0, board.mScore);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ACrashClearsTheBoostsWhileRunningDryKeepsThemAndRefuelGoesOn()
	{
		Fresh.Prefs();
		Scenes.Start("Race");
		Engine.RunSeconds(5.5f);
		RacerBoard board = Board();
		InAppPurchases shop = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponent<InAppPurchases>();
		shop.m_bCoDriver = shop.m_bFuelContinue = true;
		// Both fuel values are zeroed, so the board and its display agree that the tank is empty.
		board.Car.Fuel = board.Car.mUIFuel = 0f;
		Engine.RunFrames(2);
		Assert.True(board.OutOfFuelObj.activeSelf);
		Assert.Equal(1, Store().TotalOutOfFuel);
		Assert.True(shop.m_bCoDriver);
		// Running dry keeps the co-driver boost but uses up the fuel-continue boost.
		Assert.False(shop.m_bFuelContinue);

		Press(board.OutOfFuelObj, "BUTTON_Refuel");
		Engine.Frame();
		Assert.False(board.OutOfFuelObj.activeSelf);
		// Refuelling fills the tank to 100 and counts one refuel.
		Assert.Equal(100f, board.Car.Fuel);
		Assert.Equal(1, Store().TotalRefuels);
		Engine.RunSeconds(5.5f);

		board.Car.Crashed = true;
		Engine.RunFrames(2);
		Assert.True(board.CrashedObj.activeSelf);
		Assert.Equal(1, Store().TotalCrashes);
		// The crash clears the co-driver boost that running dry left in place.
		Assert.False(shop.m_bCoDriver);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MenusStayGatedUntilTheTutorialIsDone()
	{
		Fresh.Prefs();
		Engine.Reset();
		GameCenterR8 store = Scenes.AddManagers();
		GameObject tutorial = new GameObject("Tutorial"), race = new GameObject("BUTTON_Race"), menu = new GameObject("MENU_Main");
		GameObject shop = new GameObject("BUTTON_Shop"), tutorialButton = new GameObject("BUTTON_Tutorial");
		tutorial.SetActive(false);
		tutorialButton.SetActive(false);
		GameObject gate = new GameObject("Gate");
		// The gate stays inactive while DoTutorial is added and its fields are set. Unity runs a
		// component's Awake and OnEnable only once its object is active.
		gate.SetActive(false);
		gate.transform.parent = menu.transform;
		DoTutorial doTutorial = gate.AddComponent<DoTutorial>();
		doTutorial.pTutorial = tutorial;
		doTutorial.pRaceButton = race;
		TutorialSwitch tutorialSwitch = new GameObject("Switch").AddComponent<TutorialSwitch>();
		tutorialSwitch.ObjectList = new[] { shop };
		tutorialSwitch.NegObjList = new[] { tutorialButton };

		// With the tutorial not done, activating the gate shows the tutorial and hides the race
		// button and the gate's parent menu. The switch hides its ObjectList and shows its
		// NegObjList.
		gate.SetActive(true);
		Engine.Frame();
		Assert.True(tutorial.activeSelf);
		Assert.False(race.activeSelf);
		Assert.False(menu.activeSelf);
		Assert.False(shop.activeSelf);
		Assert.True(tutorialButton.activeSelf);

		// Once the store marks the tutorial done, the switch swaps both lists a frame later.
		store.mTutorialDone = true;
		Engine.Frame();
		Assert.True(shop.activeSelf);
		Assert.False(tutorialButton.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}
}
