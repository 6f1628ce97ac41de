// The host's part of a race scene ("Tutorial" or any race name): the managers, the board with its block prefabs and
// pickups, the car, the camera for taps and the labels RacerBoard writes, by the names, tags and layers the scripts
// look up, with the field values a scene would hold.
using System;
using System.IO;
using UnityEngine;

public static class RaceScene
{
	public const int PathLayer = 8;
	public const int TriggerLayer = 11;

	public static void Build(string scene)
	{
		// Both layer names are set before any object is made, so a by-name lookup of "Path" or
		// "Triggers" from the components added below resolves to 8 and 11.
		LayerMask.SetLayerName(PathLayer, "Path");
		LayerMask.SetLayerName(TriggerLayer, "Triggers");

		Scenes.AddManagers();
		// CarManager, InAppPurchaseManager and Steam are each made only when no object with their
		// tag exists yet, so a scene already holding one (for instance from MenuScenes.Cars) keeps
		// it and gets no second copy; UI_Manager has no such check.
		if (GameObject.FindGameObjectWithTag("CarManager") == null) AddCarManager();
		Scenes.Make("GUI_FADE", "GUI_FADE", null).AddComponent<NewFade>();
		if (GameObject.FindGameObjectWithTag("InAppPurchaseManager") == null)
			Scenes.Make("InAppPurchaseManager", "InAppPurchaseManager", null).AddComponent<InAppPurchases>();
		if (GameObject.FindGameObjectWithTag("Steam") == null) Scenes.Make("Steam", "Steam", null).AddComponent<SteamPower>();
		new GameObject("UI_Manager").AddComponent<UI_Manager>();

		// Program finds the board by this GameBoard tag; without it the frame loop runs with no
		// board and never steers.
		GameObject boardObj = Scenes.Make("Board", "GameBoard", null);
		RacerBoard board = boardObj.AddComponent<RacerBoard>();
		board.BoardRoot = Scenes.Make("BoardRoot", null, boardObj);
		board.BoardOthers = Scenes.Make("BoardOthers", null, boardObj);
		// Both text files are read from the application's base directory at build time;
		// File.ReadAllText throws if either is absent.
		board.Grid = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Grid.txt")));
		board.Levels = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels.txt")));
		// A step of 100 units matches the 100 by 100 block collider and the route ends at 50 from
		// the centre, so the exit node of one block lands on the entry node of its neighbour.
		board.HOffset = new Vector3(100f, 0f, 0f);
		board.VOffset = new Vector3(0f, 0f, 100f);
		board.ShowObjectives = false;
		AddPrefabs(board);

		// The in-game UI: labels RacerBoard writes, the flag targets, the speed dial and the end-of-run menus.
		board.Status = Label("TEXT_Status", null);
		// Only the score label gets a tag; the other labels are reached through the board's
		// fields.
		board.Score = Label("TEXT_Score", "LABEL_SCORE");
		board.Odo = Label("TEXT_Odo", null);
		board.Multiplier = Label("TEXT_Multiplier", null);
		board.CurrencyLabel = Label("TEXT_Coins", null);
		board.TargetFlags = new UI_Image[3];
		// The three flag images are named IMAGE_Flag1 to IMAGE_Flag3.
		for (int i = 0; i < 3; i++) board.TargetFlags[i] = Scenes.Image("IMAGE_Flag" + (i + 1), null);
		board.FuelAlarmObj = Scenes.Make("FuelAlarm", null, null);
		board.FuelAlarmObj.SetActive(false);
		Scenes.Make("fuel_arrow", null, null);
		GameObject dial = Scenes.Make("SpeedDial", null, null);
		board.SpeedCtrlObj = dial.AddComponent<SpeedControl>();
		board.SpeedCtrlObj.Arrow = Scenes.Make("Arrow", null, dial);
		board.CrashedObj = Menu("MENU_Crashed", board, RacerEvents.Actions.Restart, RacerEvents.Actions.Continue);
		board.OutOfFuelObj = Menu("MENU_OutOfFuel", board, RacerEvents.Actions.Restart, RacerEvents.Actions.Refuel);
		// The three menus start hidden; Program looks them up by these names and presses
		// BUTTON_Restart, BUTTON_Continue or BUTTON_NextLevel, the names Menu builds from the
		// actions.
		board.WinScreen = Menu("MENU_Win", board, RacerEvents.Actions.NextLevel);

		// Taps: a camera looking straight down on the board, and UI_MouseToMesh casting the tap into the scene.
		GameObject camObj = Scenes.Make("Main Camera", "MainCamera", null);
		Camera cam = camObj.AddComponent<Camera>();
		// Clearing bit 11 leaves the trigger boxes out of the camera while the Path-layer blocks
		// stay in.
		cam.cullingMask = ~(1 << TriggerLayer);
		camObj.transform.position = new Vector3(0f, 600f, 0f);
		camObj.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		UI_MouseToMesh taps = Scenes.Make("MouseToMesh", null, null).AddComponent<UI_MouseToMesh>();
		taps.Camera = cam;
		// The camera sits 600 units above the board at y 0, so a reach of 1000 covers the blocks.
		taps.MaxItemDistance = 1000f;

		if (scene == "Tutorial") AddTutorial();
	}

	// Where a world point shows on screen, as a GUI position (y down): the inverse of Camera.ScreenPointToRay.
	public static Vector2 GuiPosition(Camera cam, Vector3 world)
	{
		Transform tr = cam.transform;
		Vector3 v = world - tr.position;
		// z is the depth along the view direction and t the tangent of half the vertical field of
		// view (degrees times pi over 360).
		float z = Vector3.Dot(v, tr.forward), t = (float)Math.Tan(cam.fieldOfView * Math.PI / 360.0);
		float w = Screen.width, h = Screen.height;
		// x and y are normalised to -1..1 across the view, x divided by the aspect ratio too. With
		// the camera straight above at 600, the point below it gives x = y = 0, the screen centre;
		// with t at 0.577 a point 100 units along the camera's up gives y = 100 / (600 * 0.577) ≈
		// 0.29.
		float x = Vector3.Dot(v, tr.right) / (z * t * (w / h)), y = Vector3.Dot(v, tr.up) / (z * t);
		// GUI y grows downward, so y is flipped: y 0.29 maps to h - 1.29 * 0.5 * h ≈ 0.36 h, above
		// the centre.
		return new Vector2((x + 1f) * 0.5f * w, h - (y + 1f) * 0.5f * h);
	}

	static void AddCarManager()
	{
		// Built inactive so that CarManager.Awake finds its fields filled in, as a loaded scene does.
		GameObject obj = Scenes.Make("CarManager", "CarManager", null);
		obj.SetActive(false);
		CarManager manager = obj.AddComponent<CarManager>();
		AI_CAR car = AddCar(obj);
		manager.mCarData = new AI_CAR[] { car };
		// The single entry in each array comes from the same car object, so car data and car info
		// stay paired by index.
		manager.mCarInfo = new CarData[] { car.GetComponent<CarData>() };
		obj.SetActive(true);
	}

	static AI_CAR AddCar(GameObject parent)
	{
		GameObject obj = Scenes.Make("Car", null, parent);
		obj.tag = "AI_CAR";
		// The car is tagged and turned off before AI_CAR is added; this method does not turn it
		// back on.
		obj.SetActive(false);
		AI_CAR car = obj.AddComponent<AI_CAR>();
		car.CarBody = Scenes.Make("CarBody", null, obj);
		Scenes.Make("Body", null, car.CarBody);
		car.Shadow = Scenes.Make("Shadow", null, obj);
		// The wheels hang under CarBody, while shadow and lights hang under the car's root.
		car.FrontLeftWheel = Scenes.Make("FrontLeftWheel", null, car.CarBody);
		car.FrontRightWheel = Scenes.Make("FrontRightWheel", null, car.CarBody);
		car.RearLeftWheel = Scenes.Make("RearLeftWheel", null, car.CarBody);
		car.RearRightWheel = Scenes.Make("RearRightWheel", null, car.CarBody);
		car.Lightleft = Scenes.Make("Lightleft", null, obj);
		car.LightRight = Scenes.Make("LightRight", null, obj);
		car.ExhaustEmitter = Scenes.Make("ExhaustEmitter", null, car.CarBody).AddComponent<ParticleEmitter>();
		// An empty array rather than null means there are no movement emitters.
		car.MovementEmitters = new ParticleEmitter[0];
		car.CarObject = Scenes.Make("CarObject", null, obj);
		foreach (string sfx in new string[] { "SFX_Engine", "SFX_Skid", "SFX_Surface", "SFX_Splutter" })
			Scenes.Make(sfx, null, car.CarObject).AddComponent<AudioSource>();
		CarData data = obj.AddComponent<CarData>();
		data.CarName = "Racer";
		data.Acceleration = 0.45f;
		data.Deceleration = 0.65f;
		return car;
	}

	// Prefabs are assets: made outside the scene, copied in by the board.
	static void AddPrefabs(RacerBoard board)
	{
		// Everything made until the flag is reset at the end stays outside the scene as a prefab;
		// an early return would leave later objects created as assets too.
		Engine.CreatingAssets = true;
		GameObject start = Block("Start", BlockTag.GameType.Start, BlockTag.BlockCategory.Obstacle, AI_Route.NodeLocation.Top);
		GameObject straight = Block("Straight", BlockTag.GameType.Normal, BlockTag.BlockCategory.Straight, AI_Route.NodeLocation.Top);
		GameObject corner = Block("Corner", BlockTag.GameType.Normal, BlockTag.BlockCategory.Curve, AI_Route.NodeLocation.Right);
		board.BlockPrefabs = new GameObject[] { start, straight, corner };
		// The swap chances add up to 100: 40 for straights and 60 for curves.
		board.SwapProbabilities = new RacerBoard.CategoryProbability[]
		{
			new RacerBoard.CategoryProbability { Category = BlockTag.BlockCategory.Straight, Percentage = 40f },
			new RacerBoard.CategoryProbability { Category = BlockTag.BlockCategory.Curve, Percentage = 60f },
		};
		board.LevelUpPrefab = Block("Checkpoint", BlockTag.GameType.Checkpoint, BlockTag.BlockCategory.Obstacle, AI_Route.NodeLocation.Top);
		board.FinishLine = Block("FinishLine", BlockTag.GameType.Finish, BlockTag.BlockCategory.Obstacle, AI_Route.NodeLocation.Top);
		// The finish line's trigger is its child, so each copy of the prefab carries its own
		// trigger.
		Trigger("FinishTrigger", board.FinishLine).HaltCar = true;
		board.WarningPrefab = new GameObject("Warning");

		TriggerAction flag = Trigger("Flag", null);
		flag.TriggerFlag = true;
		flag.gameObject.AddComponent<BonusTag>().ScoreMultipler = 2;
		board.FlagPrefab = flag.gameObject;
		TriggerAction refuel = Trigger("Refuel", null);
		refuel.TriggerRefuel = true;
		refuel.FuelAmount = 25f;
		refuel.gameObject.AddComponent<BonusTag>();
		board.RefuelPrefab = refuel.gameObject;

		TriggerAction multiplier = Trigger("Multiplier x2", null);
		multiplier.gameObject.AddComponent<BonusTag>().ScoreMultipler = 2;
		TriggerAction points = Trigger("+500", null);
		points.ScoreAdjust = 500;
		TriggerAction coins = Trigger("5coin", null);
		coins.SoftCurrency = 5;
		TriggerAction slowdown = Trigger("slowdown", null);
		slowdown.SlowDownPercentage = 0.5f;
		slowdown.SlowDownTime = 10f;
		board.BonusPrefabs = new GameObject[] { multiplier.gameObject, points.gameObject, coins.gameObject, slowdown.gameObject };
		// Only these four are marked as pickups; the flag and refuel prefabs are not.
		foreach (GameObject bonus in board.BonusPrefabs) bonus.GetComponent<TriggerAction>().TriggerPickup = true;

		board.SlowDownTimer = new GameObject("SlowdownTimer");
		board.SlowDownTimer.tag = "SlowdownTimer";
		Scenes.Make("TEXT_Timer", null, board.SlowDownTimer).AddComponent<UI_Label>();
		Engine.CreatingAssets = false;
	}

	// A track block: tapped to rotate (collider on the Path layer, also the ground the car sits on), one route
	// entering at the bottom and leaving at exit, 50 units from the centre, with a node at each end.
	static GameObject Block(string name, BlockTag.GameType type, BlockTag.BlockCategory category, AI_Route.NodeLocation exit)
	{
		// The 100 by 10 by 100 collider is both what a tap hits and the ground the car stands on.
		GameObject block = new GameObject(name);
		block.layer = PathLayer;
		block.AddComponent<BoxCollider>().size = new Vector3(100f, 10f, 100f);
		BlockTag tag = block.AddComponent<BlockTag>();
		tag.Type = type;
		tag.Category = category;
		block.AddComponent<RacerEvents>().Action = RacerEvents.Actions.RotateBlock;
		// The ROUTE child keeps a renderer that is switched off.
		Scenes.Make("ROUTE", null, block).AddComponent<MeshRenderer>().enabled = false;
		AI_Route route = Scenes.Make("AI_Route", null, block).AddComponent<AI_Route>();
		// The car leaves the start block through its StartNode (the first route is driven inverted).
		route.StartNode = type == BlockTag.GameType.Start ? exit : AI_Route.NodeLocation.Bottom;
		// For a start block whose exit is Top, the route runs from Top to Bottom; every other
		// block runs from Bottom to its exit, so a corner goes from Bottom to Right.
		route.EndNode = type == BlockTag.GameType.Start ? AI_Route.NodeLocation.Bottom : exit;
		// The route type depends only on where it leaves: Top means straight, any other side means
		// a curve.
		route.RouteType = exit == AI_Route.NodeLocation.Top ? AI_Route.RouteTypes.Straight : AI_Route.RouteTypes.Curve;
		route.AIRoute = new AI_Node[] { Node(route, route.StartNode), Node(route, route.EndNode) };
		tag.mRoutes = new AI_Route[] { route };
		return block;
	}

	static AI_Node Node(AI_Route route, AI_Route.NodeLocation at)
	{
		GameObject node = Scenes.Make("Node" + at, null, route.gameObject);
		// The end point is taken by the enum's numeric value, so these four offsets must follow
		// NodeLocation's order; value 0 gives (0, 0, 50).
		Vector3[] ends = { new Vector3(0f, 0f, 50f), new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, -50f), new Vector3(-50f, 0f, 0f) };
		node.transform.localPosition = ends[(int)at];
		return node.AddComponent<AI_Node>();
	}

	// A trigger box on layer 11, crossed by the car's ray at ground level.
	static TriggerAction Trigger(string name, GameObject parent)
	{
		GameObject obj = Scenes.Make(name, null, parent);
		obj.layer = TriggerLayer;
		BoxCollider box = obj.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// At 60 units wide and 20 high, the box is crossed by a ray at ground level and fits
		// inside a 100-unit block.
		box.size = new Vector3(60f, 20f, 60f);
		return obj.AddComponent<TriggerAction>();
	}

	static void AddTutorial()
	{
		GameObject popup = Scenes.Make("MENU_Hint", null, null);
		// The hint label is made at the root with its tag and then moved under the popup.
		Label("TEXT_Hint", "TUTORIAL_HINT").transform.parent = popup.transform;
		Scenes.Image("IMAGE_Hint", popup).tag = "TUTORIAL_IMG";
		// The close button has no UI_Button, so only a direct HandleEvent call, as in
		// Program.Press, triggers it; it turns the hint off and hides the popup.
		UI_CommonEvents close = Scenes.Make("BUTTON_HintClose", null, popup).AddComponent<UI_CommonEvents>();
		close.Name = "HintClose";
		close.ExtraActions = new UI_CommonEvents.ExtraAction[] { UI_CommonEvents.ExtraAction.Game_TurnOffHint };
		close.Action = UI_CommonEvents.Actions.SwitchActivate;
		close.SwitchGameObjectOff = popup;
		// The popup is hidden only after its children are built, so GameObject.Find cannot see
		// MENU_Hint until the tutorial shows it.
		popup.SetActive(false);

		TurorialManager tutorial = Scenes.Make("TutorialManager", "TutorialManager", null).AddComponent<TurorialManager>();
		tutorial.PopupWindow = popup;
		tutorial.TutorialText = new string[]
		{
			"Drive through the flag to reach the checkpoint.", "All flags taken: drive over the finish line.",
			"A multiplier: every block scores more for a while.", "Bonus points!", "Coins to spend in the garage.",
			"Slow down: the car eases off for ten seconds.", "Fuel: drive over it to top up the tank.",
			"Crashed! Tap the blocks ahead so the road joins up.", "Out of fuel! Pick up fuel cans on the way.",
			"Road works: the marked block will be swapped.",
		};
		// Ten empty image slots match the ten hint texts by index.
		tutorial.TutorialImage = new Texture2D[10];
		tutorial.TutorialCheckPoint = tutorial.TutorialEndPoint = tutorial.TutorialMultipler = tutorial.TutorialPoints = true;
		tutorial.TutorialCoins = tutorial.TutorialSlowdown = tutorial.TutorialFuel = tutorial.TutorialCrashed = true;
		tutorial.TutorialOutOfFuel = tutorial.TutorialHazard = true;
	}

	// An end-of-run menu, hidden until RacerBoard shows it, with one button (RacerEvents) per action.
	static GameObject Menu(string name, RacerBoard board, params RacerEvents.Actions[] actions)
	{
		GameObject menu = Scenes.Make(name, null, null);
		foreach (RacerEvents.Actions action in actions)
		{
			RacerEvents button = Scenes.Make("BUTTON_" + action, null, menu).AddComponent<RacerEvents>();
			button.Name = action.ToString();
			button.Action = action;
			button.BoardManager = board;
		}
		// The menu is hidden after its buttons are added, so Program's Shown check is false until
		// RacerBoard turns it on.
		menu.SetActive(false);
		return menu;
	}

	static UI_Label Label(string name, string tag)
	{
		UI_Label label = Scenes.Make(name, tag, null).AddComponent<UI_Label>();
		// The text starts empty rather than null, which Program's check that Multiplier.Text is
		// not "" relies on.
		label.Text = string.Empty;
		return label;
	}
}
