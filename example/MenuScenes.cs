// The host's part of the menu scenes (results, shop, crash menu, garage, level map): the objects that the menu
// scripts look up by name and tag, with the field values a scene would give them.
using System;
using UnityEngine;

public static class MenuScenes
{
	static int s_Slot;

	// A menu scene: the progress store, and the UI manager that takes the clicks and plays their sound.
	public static GameCenterR8 Menu(string scene)
	{
		Scenes.Start(scene);
		s_Slot = 0;
		new GameObject("UI").AddComponent<UI_Manager>();
		return Scenes.AddManagers();
	}

	// Results after a race: coin label, bonus award behind Continue, stats page, clear-save button.
	public static void Results()
	{
		GameObject coins = Scenes.Make("SoftCoins", "SOFTCURRENCY_LABEL", null);
		coins.AddComponent<GetCurrentSoftCoinage>().CurrencyLabel = Label("LABEL_Coins", coins);

		GameObject bonusMenu = Scenes.Make("MENU_Bonus", null, null);
		bonusMenu.SetActive(false);
		bonusMenu.AddComponent<GetBonusValue>().pBonusText = Label("TEXT_Bonus", bonusMenu);
		UI_CommonEvents next = Button("BUTTON_Continue", null);
		next.Action = UI_CommonEvents.Actions.SwitchActivate;
		BonusPoints bonus = Scenes.Make("Bonus", null, null).AddComponent<BonusPoints>();
		bonus.BonusLevels = new int[] { 1000, 2500, 5000 };
		bonus.BonusCoins = new int[] { 10, 25, 50 };
		bonus.pButtonAction = next;
		bonus.pBonusMenu = bonusMenu;

		GameObject stats = Scenes.Make("MENU_Stats", null, null);
		stats.SetActive(false);
		PopulateStats rows = stats.AddComponent<PopulateStats>();
		foreach (string row in new string[] { "BestScore", "DistCovered", "TimeSpentDriving", "BonusPickups", "FuelPickups", "TotalCrashes",
			"TotalOutOfFuel", "TotalRefuel", "TotalRepairs", "AvgBlocksTrav", "AvgTimePerLevel", "AvgScorePerLevel" })
		{
			GameObject panel = Scenes.Make(row, null, stats);
			Label("TEXT_Value", panel);
			typeof(PopulateStats).GetField(row).SetValue(rows, panel);
		}
		UI_CommonEvents open = Button("BUTTON_Stats", null);
		open.Action = UI_CommonEvents.Actions.ActivateGameObject;
		open.GameObjectRef = stats;

		Button("BUTTON_Clear", null, UI_CommonEvents.ExtraAction.ClearSaveData);
	}

	// The shop: the purchase manager, the message panel in MAIN_UI, and one row per add-on with its price and buy button.
	public static void Shop(params InAppPurchases.BuyInAppActual[] items)
	{
		Scenes.Make("InAppPurchaseManager", "InAppPurchaseManager", null).AddComponent<InAppPurchases>();
		GameObject msg = Scenes.Make("MENU_MSG", null, Scenes.Make("MAIN_UI", "MAIN_UI", null));
		msg.SetActive(false);
		GameObject addons = Scenes.Make("MENU_ADDONS", null, msg);
		Label("TEXT_Name", addons);
		Label("TEXT_Description", addons);
		Scenes.Image("ICON_Wait", addons).gameObject.AddComponent<Animation>();
		UI_CommonEvents ok = Button("BUTTON_OK", msg);
		ok.Action = UI_CommonEvents.Actions.SwitchActivate;
		ok.SwitchGameObjectOff = msg;

		GameObject shop = Scenes.Make("MENU_Shop", null, null);
		shop.SetActive(false);
		foreach (InAppPurchases.BuyInAppActual item in items)
		{
			GameObject row = Scenes.Make(item.ToString(), ButtonTag(item), shop);
			GetPricesForInAppPurchase price = row.AddComponent<GetPricesForInAppPurchase>();
			price.purchaseType = item;
			price.SoftPriceLabel = price.HardPriceLabel = Label("TEXT_Price", row);
			Scenes.Image("Icon_Coin", Scenes.Make("MENU_ADDONS", null, row)).IsVisible = false;
			Scenes.Image("IMG_ON", row).tag = "IMG_ON";
			Scenes.Image("IMG_OFF", row).tag = "IMG_OFF";
			Button<UI_ToggleButton>("BUTTON_Purchase", row, (UI_CommonEvents.ExtraAction)Enum.Parse(typeof(UI_CommonEvents.ExtraAction), "BuyInApp_" + ActionName(item)));
		}
		shop.AddComponent<SetPurchaseButtonStates>();
		shop.SetActive(true);
	}

	static string ButtonTag(InAppPurchases.BuyInAppActual item)
	{
		switch (item)
		{
			case InAppPurchases.BuyInAppActual.INAPP_AUTOROUTE: return "BUTTON_ROUTE";
			case InAppPurchases.BuyInAppActual.INAPP_CODRIVER: return "BUTTON_CODRIVER";
			case InAppPurchases.BuyInAppActual.INAPP_FUEL: return "BUTTON_FUELCONT";
			case InAppPurchases.BuyInAppActual.INAPP_REPAIR: return "BUTTON_REPAIR";
			case InAppPurchases.BuyInAppActual.INAPP_LARGEFUELTANK: return "BUTTON_LARGEFUEL";
			default: return "Untagged";
		}
	}

	static string ActionName(InAppPurchases.BuyInAppActual item)
	{
		switch (item)
		{
			case InAppPurchases.BuyInAppActual.INAPP_AUTOROUTE: return "AutoRoute";
			case InAppPurchases.BuyInAppActual.INAPP_CODRIVER: return "CoDriver";
			case InAppPurchases.BuyInAppActual.INAPP_FUEL: return "Fuel";
			case InAppPurchases.BuyInAppActual.INAPP_REPAIR: return "Repair";
			case InAppPurchases.BuyInAppActual.INAPP_LARGEFUELTANK: return "LargeFuelTank";
			default: return "Coin" + ((int)item - 4);
		}
	}

	// The race's crash menu over a board that is not running: the car (crashed or out of fuel); the menu root, found
	// by its tag, holds the hidden panel with the crashed model, the repair and fuel buttons, and the Continue button
	// that ConfigurePurchases offers unless the shop's message panel (Shop first) covers it.
	public static GameObject CrashMenu()
	{
		RacerBoard board = Idle<RacerBoard>("Board", "GameBoard");
		board.Car = Idle<AI_CAR>("Car", "AI_CAR");
		board.Paused = true;

		GameObject menu = Scenes.Make("MENU_Crash", "MENU_CRASH", null);
		GameObject panel = Scenes.Make("PANEL_Crash", null, menu);
		panel.SetActive(false);
		Scenes.Make("GarageCar", "GARAGE_MENU_CAR", panel).AddComponent<PopulateInitialMenuCrash>();
		DeactivateIfNotNeeded needed = panel.AddComponent<DeactivateIfNotNeeded>();
		needed.RepairButton = Scenes.Make("BUTTON_Repair", null, panel);
		needed.RepairButton.AddComponent<UI_Container>();
		needed.FuelButton = Scenes.Make("BUTTON_Fuel", null, panel);
		needed.FuelButton.AddComponent<UI_Container>();
		ConfigurePurchases offer = panel.AddComponent<ConfigurePurchases>();
		offer.PurchaseMode = InAppPurchases.BuyInAppActual.INAPP_REPAIR;
		offer.ShopObject = panel;
		offer.ContinueButton = Button("BUTTON_Continue", panel).gameObject;
		offer.MessagePanel = GameObject.FindGameObjectWithTag("MAIN_UI").transform.Find("MENU_MSG").gameObject;
		offer.ShopPanel = Scenes.Make("PANEL_Shop", null, null);
		offer.ShopPanel.SetActive(false);
		Button("BUTTON_Back", panel, UI_CommonEvents.ExtraAction.KillCrashMenu);

		Button("BUTTON_Restart", null, UI_CommonEvents.ExtraAction.LoadMenuBasedOnRestartState);
		Button("BUTTON_Resume", null, UI_CommonEvents.ExtraAction.Game_UnPause, UI_CommonEvents.ExtraAction.Game_TurnOfObjectives);
		return menu;
	}

	// The cars: a price, two paints with their costs and buttons, a menu model and a crashed model each. The model's
	// body takes the chosen paint (GetCarSkin); its night body shares the body's look (GetCarSkinAMPM) and takes the
	// paint swaps.
	public static CarManager Cars(params int[] prices)
	{
		GameObject go = Scenes.Make("CarManager", "CarManager", null);
		go.SetActive(false);
		CarManager cars = go.AddComponent<CarManager>();
		cars.mCarData = new AI_CAR[prices.Length];
		cars.mCarInfo = new CarData[prices.Length];
		Engine.CreatingAssets = true;
		for (int i = 0; i < prices.Length; i++)
		{
			CarData info = cars.mCarInfo[i] = new GameObject("Car" + i).AddComponent<CarData>();
			cars.mCarData[i] = info.gameObject.AddComponent<AI_CAR>();
			info.CarName = "Car " + i;
			info.Description = "The car number " + i;
			info.Price = prices[i];
			info.Acceleration = 0.5f + i;
			info.ScoreModifier = 0.25f * i;
			info.CarPicture = Texture("Car" + i);
			info.mCarPaints = new Texture[] { Texture("Paint" + i + "0"), Texture("Paint" + i + "1") };
			info.mCarPaintMenuButtons = new Texture2D[] { Texture("PaintButton" + i + "0"), Texture("PaintButton" + i + "1") };
			info.mCarPaintCost = new int[] { 0, 150 };
			info.CarMenuModel = new GameObject("MenuModel" + i);
			GameObject body = Scenes.Make("Body", "AMPM_Car", info.CarMenuModel);
			body.AddComponent<MeshRenderer>().sharedMaterial = new Material();
			body.AddComponent<GetCarSkin>();
			GameObject night = Scenes.Make("Body_PM", "Car_Menu", info.CarMenuModel);
			night.AddComponent<MeshRenderer>();
			night.AddComponent<GetCarSkinAMPM>();
			info.CarCrashMenuModel = new GameObject("CrashModel" + i);
		}
		Engine.CreatingAssets = false;
		go.SetActive(true);
		return cars;
	}

	// The garage: car rows, paint rows, the shown car, its lock icon, description and stats, and the confirm and
	// no-coins menus.
	public static void Garage()
	{
		Engine.CreatingAssets = true;
		GameObject carRow = Row("CarRow", 0f);
		Button<UI_TouchArea>("Button_Car", carRow, UI_CommonEvents.ExtraAction.Car_SwapModel);
		Button("BUY_Container/BUTTON_Purchase", carRow, UI_CommonEvents.ExtraAction.Car_BuyNew);
		GameObject paintRow = Row("PaintRow", 300f);
		Scenes.Image("Image_Paint", paintRow);
		Button("Button_paint", paintRow, UI_CommonEvents.ExtraAction.Car_Swap_Paint);
		Button("BUY_Container/BUTTON_Purchase", paintRow, UI_CommonEvents.ExtraAction.Car_Buy_Paint);
		Engine.CreatingAssets = false;

		Scenes.Make("CarMenu", "CarMenu", null).AddComponent<GenerateCarMenu>().CarMenuPrefab = carRow;
		Scenes.Make("CarPaintMenu", "CarPaintMenu", null).AddComponent<GenerateCarPaintMenu>().PaintMenuPrefab = paintRow;
		Scenes.Make("GarageCar", "GARAGE_MENU_CAR", null).AddComponent<PopulateInitialMenuCar>();
		Scenes.Image("ICON_Lock", null).tag = "MENU_LOCKICON";
		GameObject desc = Scenes.Make("CarDescription", "CAR_DESC", null);
		Label("TEXT_Info", desc);
		Label("TEXT_TITLE", desc);
		desc.AddComponent<GetCarDescription>();
		GameObject stats = Scenes.Make("CarStats", "CAR_STATS", null);
		GetCarStats carStats = stats.AddComponent<GetCarStats>();
		carStats.pAccelText = Label("TEXT_Accel", stats);
		carStats.pDecelText = Label("TEXT_Decel", stats);
		carStats.pScoreModify = Label("TEXT_Score", stats);

		Popup("MENU_PurchaseCar", "MENU_PURCHASECAR", UI_CommonEvents.ExtraAction.Confirm_Car_Buy, UI_CommonEvents.ExtraAction.Cancel_Car_Buy);
		Popup("MENU_PurchasePaint", "MENU_PURCHASE", UI_CommonEvents.ExtraAction.Confirm_Paint_Buy, UI_CommonEvents.ExtraAction.Cancel_Paint_Buy);
		Popup("MENU_NoCoins", "MENU_NOCOIN", UI_CommonEvents.ExtraAction.Cancel_NoCoins);
	}

	// A prefab row: the name, picture, selection mark and the price panel whose purchase button the scripts set up.
	static GameObject Row(string name, float x)
	{
		GameObject row = Scenes.Make(name, null, null);
		row.AddComponent<UI_Container>().ControlPlacement = new Rect(x, 0f, 300f, 150f);
		Label("TEXT_Name", row);
		Scenes.Image("Image_Selected", row);
		GameObject buy = Scenes.Make("BUY_Container", null, row);
		buy.AddComponent<UI_Container>().ControlPlacement = new Rect(100f, 0f, 200f, 150f);
		Label("TEXT_Soft_Currency", buy);
		return row;
	}

	// A menu root found by its tag, its buttons hidden until an action shows them.
	static void Popup(string name, string tag, params UI_CommonEvents.ExtraAction[] buttons)
	{
		GameObject menu = Scenes.Make(name, tag, null);
		foreach (UI_CommonEvents.ExtraAction action in buttons)
			Button("BUTTON_" + action, menu, action).gameObject.SetActive(false);
	}

	// The level map: the stage pages in a scrolling container, each with its lock, the player's marker and the level
	// buttons that ActiveLevelButtons lights; the hint that loads the chosen level, the debug level slider (off).
	public static AnimateLevelProg LevelMap(int stages, int levels)
	{
		GameObject map = Scenes.Make("LevelMap", null, null);
		map.SetActive(false);
		GameObject scroll = Scenes.Make("MAP_Scroll", null, null);
		scroll.AddComponent<UI_ScrollingContainer>().ControlPlacement = new Rect(0f, 0f, 1024f, 768f);
		for (int s = 1; s <= stages; s++)
		{
			GameObject stage = Scenes.Make("Stage_" + s, null, scroll);
			stage.AddComponent<UI_Container>().ControlPlacement = new Rect(1024f * (s - 1), 0f, 1024f, 768f);
			Scenes.Make("Lock_Container", null, stage).AddComponent<UI_Container>();
			Scenes.Make("PLAYER_Container", null, stage).AddComponent<UI_Container>();
			GameObject buttons = Scenes.Make("MAP_Container", null, stage);
			buttons.AddComponent<UI_Container>().ControlPlacement = new Rect(0f, 0f, 1024f, 768f);
			buttons.AddComponent<ActiveLevelButtons>();
			for (int l = 1; l <= levels; l++)
			{
				UI_Button level = Scenes.Make("Button_" + l.ToString("00"), null, buttons).AddComponent<UI_Button>();
				level.ControlPlacement = new Rect(100f * l, 300f + 20f * l, 80f, 80f);
				level.IsEnabled = false;
			}
		}
		AnimateLevelProg prog = map.AddComponent<AnimateLevelProg>();
		prog.pScrollRoot = scroll;
		map.SetActive(true);

		Scenes.Make("Hints", "HintManager", null).AddComponent<HintSystem>().NextLeveToLoad = "Race";
		Button("BUTTON_HintClose", null, UI_CommonEvents.ExtraAction.HintClose);
		Scenes.Make("DebugLevel", null, null).AddComponent<DebugLoadLevel>();
		return prog;
	}

	// The boot scene that starts the demo on one of its levels.
	public static void Boot(params string[] levels)
	{
		Menu("Menu");
		Scenes.Make("Loader", null, null).AddComponent<RandomLevelLoader>().LevelArray = levels;
	}

	// A behaviour that is present but not running, as a board between races: found by its tag, not started.
	static T Idle<T>(string name, string tag) where T : MonoBehaviour
	{
		GameObject go = Scenes.Make(name, tag, null);
		go.SetActive(false);
		T script = go.AddComponent<T>();
		script.enabled = false;
		go.SetActive(true);
		return script;
	}

	// A button whose click runs UI_CommonEvents' extra actions, as the menus' buttons do; root buttons get a place of
	// their own on screen, those in a container its corner. A name with '/' goes under the child so named.
	public static UI_CommonEvents Button(string name, GameObject parent, params UI_CommonEvents.ExtraAction[] actions)
	{
		return Button<UI_Button>(name, parent, actions);
	}

	static UI_CommonEvents Button<T>(string name, GameObject parent, params UI_CommonEvents.ExtraAction[] actions) where T : UI_Button
	{
		int cut = name.LastIndexOf('/');
		if (cut >= 0) { parent = parent.transform.Find(name.Substring(0, cut)).gameObject; name = name.Substring(cut + 1); }
		GameObject go = Scenes.Make(name, null, parent);
		bool root = parent == null || parent.GetComponent<UI_Container>() == null;
		go.AddComponent<T>().ControlPlacement = root ? new Rect(824f, 40f * s_Slot++, 200f, 40f) : new Rect(0f, 0f, 100f, 100f);
		UI_CommonEvents events = go.AddComponent<UI_CommonEvents>();
		events.ExtraActions = actions;
		return events;
	}

	static UI_Label Label(string name, GameObject parent)
	{
		return Scenes.Make(name, null, parent).AddComponent<UI_Label>();
	}

	static Texture2D Texture(string name)
	{
		Texture2D t = new Texture2D(4, 4);
		t.name = name;
		return t;
	}
}
