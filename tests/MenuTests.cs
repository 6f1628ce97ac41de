/*
 * Drives the menu scenes as a player would and checks the coin balance, PlayerPrefs keys and label
 * texts that follow. Each test begins with Fresh.Prefs and builds its objects through MenuScenes.
 * It then acts either through Click, which taps a control at its drawn rectangle and runs frames,
 * or through Press, which calls the control's HandleEvent at once. Find, Text and Visible read the
 * outcome by a slash-separated path. Most tests end by asserting Engine.Exceptions is empty, so an
 * exception recorded by the engine fails them even when the checked values match.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Item = InAppPurchases.BuyInAppActual;

// The menus around the race (J8-J11), on scenes built by MenuScenes, with taps queued as a player's.
public class MenuTests
{
	// A player's tap on a control once it is drawn: a press and a release at its middle, and a frame to show it.
	static void Click(string path)
	{
		Engine.Frame();
		Rect r = Find(path).GetComponent<UI_Control>().CurrentControlRect;
		// The tap lands on the rectangle's centre: a rect at x 100 with width 80 and y 20 with
		// height 40 gives (140, 40).
		Vector2 at = new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);
		Engine.QueueMouse(EventType.MouseDown, at);
		Engine.QueueMouse(EventType.MouseUp, at);
		Engine.RunFrames(2);
	}

	static GameObject Find(string path)
	{
		// The part before the first '/' names a root object found with GameObject.Find, and the
		// rest is walked child by child with Transform.Find, which also reaches inactive children.
		// For example, "MENU_Shop/INAPP_REPAIR/TEXT_Price" gives root "MENU_Shop" and child path
		// "INAPP_REPAIR/TEXT_Price". A missing root or child throws a NullReferenceException here
		// instead of returning null.
		int cut = path.IndexOf('/');
		GameObject root = GameObject.Find(cut < 0 ? path : path.Substring(0, cut));
		return cut < 0 ? root : root.transform.Find(path.Substring(cut + 1)).gameObject;
	}

	static string Text(string path) { return Find(path).GetComponent<UI_Label>().Text; }

	static bool Visible(string path) { return Find(path).GetComponent<UI_Control>().IsVisible; }

	/// <summary>
	/// Unlike Click, no frame runs and no rectangle is needed, so the handler's effects can be
	/// asserted straight after the call.
	/// </summary>
	static void Press(string path) { Find(path).GetComponent<UI_CommonEvents>().HandleEvent(); }

	[Fact]
	public void ResultsAwardTheBonusTierShowCoinsAndStatsAndClearWipesThem()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Menu");
		// A best score of 2600 passes the 2500 tier, and 3725 seconds is 1 h 2 min 5 s, shown
		// below as 01:02:05.
		store.CurrentScore = store.BestScore = 2600;
		store.TimePlayed = 3725f;
		MenuScenes.Results();

		Click("BUTTON_Continue");
		Assert.Equal("REACHING 2500 SCORE, YOU'RE AWARDED 25 RACER 8 COINS", Text("MENU_Bonus/TEXT_Bonus"));
		// 125 is the 100 coins a fresh store holds plus the 25-coin bonus, on the label and in
		// PlayerPrefs alike.
		Assert.Equal("125", Text("SoftCoins/LABEL_Coins"));
		Assert.Equal(125, PlayerPrefs.GetInt("SoftCurrency"));

		Click("BUTTON_Stats");
		Assert.Equal("2600", Text("MENU_Stats/BestScore/TEXT_Value"));
		Assert.Equal("01:02:05", Text("MENU_Stats/TimeSpentDriving/TEXT_Value"));

		Click("BUTTON_Clear");
		Assert.Equal(0, store.SoftCurrency);
		Assert.Equal(0, store.BestScore);
		// The default of -1 tells a stored value from a missing key: 0 means Clear wrote
		// SoftCurrency back as zero.
		Assert.Equal(0, PlayerPrefs.GetInt("SoftCurrency", -1));
		Assert.Equal("0", Text("SoftCoins/LABEL_Coins"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ShopSellsRepairForCoinsAndTheCrashMenuThenOffersContinue()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Menu");
		store.SoftCurrency = 550;
		MenuScenes.Cars(0);
		MenuScenes.Shop(Item.INAPP_AUTOROUTE, Item.INAPP_REPAIR);
		GameObject crash = MenuScenes.CrashMenu();
		Engine.RunFrames(2);
		Assert.Equal("", Text("MENU_Shop/INAPP_AUTOROUTE/TEXT_Price"));
		Assert.False(Visible("MENU_Shop/INAPP_AUTOROUTE/BUTTON_Purchase"));
		// With 550 coins the repair shows its 500 price, while the autoroute offer is expected
		// blank and without a purchase button.
		Assert.Equal("500", Text("MENU_Shop/INAPP_REPAIR/TEXT_Price"));

		Click("MENU_Shop/INAPP_REPAIR/BUTTON_Purchase");
		// 550 minus the 500-coin repair leaves 50, and SaveRPR 1 records the repair as owned.
		Assert.Equal(50, store.SoftCurrency);
		Assert.Equal(1, PlayerPrefs.GetInt("SaveRPR"));
		Assert.Equal("Soft Success", Text("MAIN_UI/MENU_MSG/MENU_ADDONS/TEXT_Name"));
		Assert.False(Visible("MAIN_UI/MENU_MSG/MENU_ADDONS/ICON_Wait"));
		Assert.True(Visible("MENU_Shop/INAPP_REPAIR/IMG_ON"));
		Assert.False(Visible("MENU_Shop/INAPP_AUTOROUTE/IMG_ON"));
		Click("MAIN_UI/MENU_MSG/BUTTON_OK");

		// Marking the AI car crashed makes Restart open the crash menu. With the repair owned and
		// no fuel add-on bought, Repair is expected enabled and Fuel disabled.
		GameObject.FindGameObjectWithTag("AI_CAR").GetComponent<AI_CAR>().Crashed = true;
		Click("BUTTON_Restart");
		Assert.True(crash.transform.Find("PANEL_Crash/BUTTON_Continue").gameObject.activeSelf);
		Assert.True(crash.transform.Find("PANEL_Crash/BUTTON_Repair").GetComponent<UI_Container>().IsEnabled);
		Assert.False(crash.transform.Find("PANEL_Crash/BUTTON_Fuel").GetComponent<UI_Container>().IsEnabled);
		Assert.NotNull(crash.transform.Find("PANEL_Crash/GarageCar/CAR_CRASHED"));

		// Back hides the crash menu, and Resume then leaves the board neither paused nor showing
		// objectives.
		Click("MENU_Crash/PANEL_Crash/BUTTON_Back");
		Assert.False(crash.activeSelf);
		Click("BUTTON_Resume");
		RacerBoard board = GameObject.FindGameObjectWithTag("GameBoard").GetComponent<RacerBoard>();
		Assert.False(board.Paused);
		Assert.False(board.ShowObjectives);

		// The program ends and starts again on the same PlayerPrefs file: the repair is still owned.
		Engine.Quit();
		Assert.Empty(Engine.Exceptions);
		store = MenuScenes.Menu("Menu");
		MenuScenes.Shop(Item.INAPP_REPAIR);
		Engine.Frame();
		Assert.Equal(50, store.SoftCurrency);
		Assert.True(GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponent<InAppPurchases>().m_bRepair);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GarageBrowsesACarThenBuysItAndAPaint()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Garage");
		store.SoftCurrency = 1000;
		MenuScenes.Cars(0, 300, 900);
		MenuScenes.Garage();
		Engine.RunFrames(2);
		// Car 0 is among the cars granted on first run and shows no buy container. Car 1 costs
		// 300, as the drop from 1000 to 700 below shows.
		Assert.Equal("Car 1", Text("CarMenu/SHOP_Car_02/TEXT_Name"));
		Assert.False(Visible("CarMenu/SHOP_Car_01/BUY_Container"));
		Assert.True(Visible("CarMenu/SHOP_Car_02/BUY_Container"));
		Assert.Equal("Paint00", Find("GarageCar/MENU_CAR/Body_PM").GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name);

		Click("CarMenu/SHOP_Car_02/Button_Car");
		Assert.Equal("Car 1", Text("CarDescription/TEXT_TITLE"));
		Assert.Equal("Accel: 1.5", Text("CarStats/TEXT_Accel"));
		Assert.True(Visible("ICON_Lock"));
		Click("CarMenu/SHOP_Car_02/BUY_Container/BUTTON_Purchase");
		// Cancel leaves the balance at 1000 and the car in use at 0; only Confirm charges the 300
		// and stores CarToUse 1.
		Click("MENU_PurchaseCar/BUTTON_Cancel_Car_Buy");
		Assert.Equal(1000, store.SoftCurrency);
		Assert.Equal(0, store.mCarToUse);

		Click("CarMenu/SHOP_Car_02/BUY_Container/BUTTON_Purchase");
		Click("MENU_PurchaseCar/BUTTON_Confirm_Car_Buy");
		Assert.Equal(700, store.SoftCurrency);
		Assert.Equal(1, PlayerPrefs.GetInt("CarToUse"));
		Assert.Contains(1, store.mCarsBought);
		Assert.False(Visible("ICON_Lock"));

		// Choosing the second paint previews it on the car body, changing the texture from Paint00
		// to Paint11, and shows the lock until it is bought. It then costs 150 (700 to 550) and
		// sets CarSkinToUse 1.
		Click("CarPaintMenu/Paint_02/Button_paint");
		Assert.Equal("Paint11", Find("GarageCar/MENU_CAR/Body_PM").GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name);
		Assert.True(Visible("ICON_Lock"));
		Click("CarPaintMenu/Paint_02/BUY_Container/BUTTON_Purchase");
		Click("MENU_PurchasePaint/BUTTON_Confirm_Paint_Buy");
		Assert.Equal(550, store.SoftCurrency);
		Assert.Equal(1, PlayerPrefs.GetInt("CarSkinToUse"));
		Assert.False(Visible("ICON_Lock"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LevelMapPagesToTheStageMovesTheMarkerLightsFinishedLevelsAndLoadsTheChosenOne()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Menu");
		store.CurrentStage = 1;
		store.MapLevel = 1;
		store.CurrentLevel = 2;
		store.SaveData();
		GameObject map = MenuScenes.LevelMap(2, 4).gameObject;
		UI_Container marker = Find("MAP_Scroll/Stage_1/PLAYER_Container").GetComponent<UI_Container>();
		// The marker starts at 200 minus 33, and after six seconds it is expected within one
		// decimal place of 300 minus 33.
		Assert.Equal(200f - 33f, marker.ControlPlacement.x);

		Engine.RunSeconds(6f);
		Assert.Equal(300f - 33f, marker.ControlPlacement.x, 1);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrMap"));
		Assert.True(Find("MAP_Scroll/Stage_1/MAP_Container/Button_02").GetComponent<UI_Button>().IsEnabled);
		Assert.False(Find("MAP_Scroll/Stage_1/MAP_Container/Button_03").GetComponent<UI_Button>().IsEnabled);
		UI_ScrollingContainer pages = Find("MAP_Scroll").GetComponent<UI_ScrollingContainer>();
		// After the pages are forced to -1024, switching the map off and on is expected to bring
		// the offset back to 0.
		pages.LockTarget.x = -1024f;
		pages.Force();
		map.SetActive(false);
		map.SetActive(true);
		Assert.Equal(0f, pages.CurrentOffset.x);

		Find("DebugLevel").GetComponent<DebugLoadLevel>().DebugLoad = true;
		// With DebugLoad on, a single press at x 350 + 350 × 4.5 / 49 ≈ 382.1, y 35 is expected to
		// store CurrLevel 4 within one frame, with no release queued.
		Engine.QueueMouse(EventType.MouseDown, new Vector2(350f + 350f * 4.5f / 49f, 35f));
		Engine.Frame();
		Assert.Equal(4, PlayerPrefs.GetInt("CurrLevel"));

		Click("BUTTON_HintClose");
		Assert.Equal("Race", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BootLoadsOneOfTheRandomLevels()
	{
		Fresh.Prefs();
		MenuScenes.Boot("Level_A", "Level_B");
		Engine.Frame();
		// Either name may be chosen, so the test checks membership, not one value; one frame is
		// enough for the load to show in loadedLevelName.
		Assert.Contains(Application.loadedLevelName, new[] { "Level_A", "Level_B" });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FirstRunGrantIsMadeOnceByTheOneStore()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Menu");
		List<int> cars = new List<int>(store.mCarsBought), skins = new List<int>(store.mCarSkinsBought);
		Assert.Contains(0, cars);
		Assert.Contains(505, skins);
		// After saving and loading again, equal lists show that car 0 and paint 505 were not
		// granted a second time.
		store.SaveData();

		store = MenuScenes.Menu("Menu");
		Assert.Equal(cars, store.mCarsBought);
		Assert.Equal(skins, store.mCarSkinsBought);
		// A second GameCenterR8 under the same tag must leave a single tagged object, so one of
		// the two stores is expected to be removed. This test does not check Engine.Exceptions.
		GameObject twin = new GameObject("GCManager");
		twin.tag = "GCManager";
		twin.AddComponent<GameCenterR8>();
		Assert.Single(GameObject.FindGameObjectsWithTag("GCManager"));
	}

	[Fact]
	public void MissingKeysLoadTheirDefaults()
	{
		Fresh.Prefs();
		Engine.Reset();
		// Only InitialLoad 0 and SoftCurrency 40 are in the file. Every other key the store and
		// shop read falls back to its default: stage 1, level 0, music volume 1, tutorial not done
		// and no add-ons.
		PlayerPrefs.SetInt("InitialLoad", 0);
		PlayerPrefs.SetInt("SoftCurrency", 40);
		PlayerPrefs.Save();
		GameCenterR8 store = MenuScenes.Menu("Menu");
		MenuScenes.Shop();
		Engine.Frame();
		Assert.Equal(40, store.SoftCurrency);
		Assert.Equal(1, store.CurrentStage);
		Assert.Equal(0, store.CurrentLevel);
		Assert.Equal(1f, store.MusicVolume);
		Assert.False(store.mTutorialDone);
		InAppPurchases shop = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponent<InAppPurchases>();
		Assert.False(shop.m_bRepair || shop.m_bFuelContinue || shop.m_bAutoRoute || shop.m_bCoDriver || shop.m_bExtraLargeFuelTank);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AddOnIsRefusedWhenOwnedAndCostsNothingWhenUnaffordable()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Menu");
		// SaveRPR is set before the shop is built, so the shop reads the repair as owned and
		// refuses it without taking coins.
		PlayerPrefs.SetInt("SaveRPR", 1);
		store.SoftCurrency = 599;
		MenuScenes.Shop(Item.INAPP_REPAIR, Item.INAPP_AUTOROUTE);
		Engine.Frame();

		Press("MENU_Shop/INAPP_REPAIR/BUTTON_Purchase");
		Assert.Equal(599, store.SoftCurrency);
		Assert.Equal("Already Purchased...", Text("MAIN_UI/MENU_MSG/MENU_ADDONS/TEXT_Name"));

		// At 599 coins the autoroute is refused with "Failed": the balance stays 599 and SaveAR
		// stays 0.
		Press("MENU_Shop/INAPP_AUTOROUTE/BUTTON_Purchase");
		Assert.Equal(599, store.SoftCurrency);
		Assert.Equal("Failed", Text("MAIN_UI/MENU_MSG/MENU_ADDONS/TEXT_Name"));
		Assert.Equal(0, PlayerPrefs.GetInt("SaveAR"));

		// Coins earned since: the shop shown again offers the add-on.
		store.SoftCurrency = 2000;
		GameObject shop = Find("MENU_Shop");
		// Switching the shop off and on makes it read the 2000-coin balance again and offer the
		// autoroute.
		shop.SetActive(false);
		shop.SetActive(true);
		Engine.Frame();
		Assert.True(Visible("MENU_Shop/INAPP_AUTOROUTE/BUTTON_Purchase"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PriceEqualToTheBalanceBuysAnAddOnOrACoinBagButNotACarOrAPaint()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Garage");
		store.SoftCurrency = 500;
		MenuScenes.Cars(0, 500);
		MenuScenes.Shop(Item.INAPP_REPAIR, Item.INAPP_COIN_1);
		MenuScenes.Garage();
		Engine.RunFrames(2);
		// A 500 price against 500 coins goes through for the repair, leaving 0. The coin bag takes
		// the balance from 500 down to 100.
		Press("MENU_Shop/INAPP_REPAIR/BUTTON_Purchase");
		Assert.Equal(0, store.SoftCurrency);
		store.SoftCurrency = 500;
		Press("MENU_Shop/INAPP_COIN_1/BUTTON_Purchase");
		Assert.Equal(100, store.SoftCurrency);

		store.SoftCurrency = 500;
		// The car priced 500 and the 150-coin paint are both refused at an equal balance. The
		// no-coins dialog opens in place of the confirm button, and no coins are taken.
		Press("CarMenu/SHOP_Car_02/BUY_Container/BUTTON_Purchase");
		Assert.True(Find("MENU_NoCoins/BUTTON_Cancel_NoCoins").activeSelf);
		Assert.False(Find("MENU_PurchaseCar/BUTTON_Confirm_Car_Buy").activeSelf);
		Press("MENU_NoCoins/BUTTON_Cancel_NoCoins");

		store.SoftCurrency = 150;
		Press("CarPaintMenu/Paint_02/BUY_Container/BUTTON_Purchase");
		Assert.True(Find("MENU_NoCoins/BUTTON_Cancel_NoCoins").activeSelf);
		Assert.False(Find("MENU_PurchasePaint/BUTTON_Confirm_Paint_Buy").activeSelf);
		Assert.Equal(150, store.SoftCurrency);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PaintCodeIsCarTimesHundredPlusPaint()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Garage");
		store.SoftCurrency = 1000;
		// Car 2 is in use and owned, so the second paint button shows car 2's paint,
		// PaintButton21.
		store.mCarToUse = 2;
		store.mCarsBought.Add(2);
		CarManager cars = MenuScenes.Cars(0, 0, 0, 0);
		// Car 0 comes in one paint only; the paint menu lists the paints of the car shown.
		cars.mCarInfo[0].mCarPaints = new Texture[] { cars.mCarInfo[0].mCarPaints[0] };
		MenuScenes.Garage();
		Engine.RunFrames(2);
		Assert.Equal("PaintButton21", Find("CarPaintMenu/Paint_02/Image_Paint").GetComponent<UI_Image>().Image.name);
		Press("CarMenu/SHOP_Car_04/Button_Car");
		Assert.False(Visible("CarPaintMenu/Paint_01/BUY_Container"));
		Assert.True(Visible("CarPaintMenu/Paint_02/BUY_Container"));

		Press("CarPaintMenu/Paint_02/BUY_Container/BUTTON_Purchase");
		Press("MENU_PurchasePaint/BUTTON_Confirm_Paint_Buy");
		// Car 3 (SHOP_Car_04) with its second paint, index 1, gives 3 × 100 + 1 = 301.
		Assert.Contains(301, store.mCarSkinsBought);
		Assert.NotNull(Find("CarPaintMenu").transform.Find("Paint_02"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NonNumericSceneOnCarSwapModelChangesNothing()
	{
		Fresh.Prefs();
		GameCenterR8 store = MenuScenes.Menu("Garage");
		MenuScenes.Cars(0, 300);
		MenuScenes.Garage();
		Engine.RunFrames(2);
		GameObject shown = Find("GarageCar/MENU_CAR");
		UI_CommonEvents swap = Find("CarMenu/SHOP_Car_02/Button_Car").GetComponent<UI_CommonEvents>();
		// "two" fails the integer parse. The shown model stays the same object, iNewCar stays 0,
		// and the logged line carries the "Error: " prefix that Debug.LogError adds.
		swap.Scene = "two";
		swap.HandleEvent();
		Assert.Equal(shown, Find("GarageCar/MENU_CAR"));
		Assert.Equal(0, store.iNewCar);
		Assert.Contains("Error: Car selcetion (Scene value) is not an integer... u muppet", Debug.Logged);
		Assert.Empty(Engine.Exceptions);
	}
}
