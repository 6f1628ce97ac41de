/*
 * Runs a configurable UI action when an ISimpleEvent fires. HandleEvent plays the Sfx clip through
 * UI_Manager and, unless NoWait is chosen, starts PerformAction after a delay equal to the clip
 * length. PerformAction first works out the main action from the Choice string, then runs every
 * entry of ExtraActions in array order through ProcessExtraAction, and only then runs the main
 * Actions case. The extra actions look up their partner objects by tag on every call and drive
 * shop, garage and menu state through GameCenterR8, CarManager and the car and paint menu
 * generators, reading the Scene string as a numeric car or paint index. The SetActiveRecurse
 * helpers switch whole hierarchies on or off, and two coroutines undo particle emission or
 * activation after a delay.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds a collection of actions that apply to game objects in Unity
/// Implements ISimpleEvent
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class UI_CommonEvents : MonoBehaviour, ISimpleEvent
{
    /// <summary>
    /// Chooses whether the action waits for the sound. With WaitThenAction, HandleEvent delays
    /// PerformAction by the clip length. With NoWait the delay is forced to zero, so the action
    /// runs while the clip is still playing.
    /// </summary>
    public enum AudioPlayStyle
    {
        WaitThenAction,
        NoWait
    }

    /// <summary>
    /// The main action that runs after all extra actions. PerformAction turns the Choice string
    /// into this enum by member name, so renaming a member breaks any stored Choice that uses the
    /// old name.
    /// </summary>
    public enum Actions
    {
        None,
        Quit,
        LoadScene,
        ShowWebPage,
        PlayMovie,
        SetResource,
        RecordSample,
        RecordStop,
        RecordPause,
        PlaybackSample,
        PlaybackSampleStop,
        PlayAnimation,
        EmitParticles,
        ActivateGameObject,
        SwitchActivate,
        StopAnimation,
        ToggleActivate,
        ToggleEnabled,
    }

    // For backward compatible link to older projects
    public enum LegacyActions
    {
        /// <summary>
        /// Its members match Actions name for name and in the same order, so a value converts
        /// between the two enums by cast or by name without changing meaning.
        /// </summary>
        None,
        Quit,
        LoadScene,
        ShowWebPage,
        PlayMovie,
        SetResource,
        RecordSample,
        RecordStop,
        RecordPause,
        PlaybackSample,
        PlaybackSampleStop,
        PlayAnimation,
        EmitParticles,
        ActivateGameObject,
        SwitchActivate,
        StopAnimation,
        ToggleActivate,
        ToggleEnabled,
    }

    /// <summary>
    /// Each value picks one case in ProcessExtraAction. Unity serializes enum fields as their
    /// integer values, so inserting or reordering members would remap the entries already stored in
    /// ExtraActions arrays.
    /// </summary>
    public enum ExtraAction
    {
        None,
        FireHS,
        BuyInApp_Repair,
        BuyInApp_Fuel,
        BuyInApp_AutoRoute,
        BuyInApp_CoDriver,
        BuyInApp_LargeFuelTank,
        KillCrashMenu,
        GameCenterAppleMenu,
        BuyInApp_Coin1,
        BuyInApp_Coin2,
        BuyInApp_Coin3,
        LoadMenuBasedOnRestartState,
        ClearSaveData,
        FBLogin,
        GetScoresFromToday,
        GetScoresFromWeek,
        GetScoresFromAllTime,
        GetScoresFromFriends,
        FBTest,
        HintClose,
        TestFlightFeedback,
        Car_Buy_Paint,
        Car_Swap_Paint,
        Car_BuyNew,
        Confirm_Paint_Buy,
        Cancel_Paint_Buy,
        Cancel_NoCoins,
        Car_SwapModel,
        Confirm_Car_Buy,
        Cancel_Car_Buy,
        Game_UnPause,
        Game_TurnOfObjectives,
        Game_TurnOffHint,
        FBLogin_Official,
        FBChallengeFriends,
        FBBrag,
        FBPublishScore,
    }

    /// <summary>
    /// The name of this object. Used for linking with an event handler
    /// </summary>
    public string Name;
    /// <summary>
    /// The selected action to perform
    /// </summary>
    public Actions Action = Actions.None;

    #region Action Specific Props
    /// <summary>
    /// Reference property for the selected scene to load
    /// </summary>
    public string Scene;
    /// <summary>
    /// Reference property for the selected movie to play
    /// </summary>
    public string Video;
    /// <summary>
    /// Reference property for the selected sound to play
    /// </summary>
    public AudioClip Sfx;
    /// <summary>
    /// Read only in HandleEvent. With no Sfx assigned, the wait is zero whichever style is set.
    /// </summary>
    public AudioPlayStyle SfxStyle = AudioPlayStyle.WaitThenAction;
    /// <summary>
    /// Reference property for the selected URL to display
    /// </summary>
    public string URL;
    /// <summary>
    /// Reference property for the selected Control with an IResource interface to update 
    /// </summary>
    public UI_Control ResourceControl;
    /// <summary>
    /// Reference property for the selected resource value to assign to the selected IResource control
    /// </summary>
    public string ResourceName;
    /// <summary>
    /// Reference property to the animation to play
    /// </summary>
    public Animation Animation;
    /// <summary>
    /// Reference property to the particle emitter to fire
    /// </summary>
    public ParticleEmitter ParticleEmitter;
    /// <summary>
    /// Seconds of emission before DelayedDisableEmit turns the emitter off again. Zero or a
    /// negative value leaves it emitting until something else stops it.
    /// </summary>
    public float EmitDuration = 0;
    /// <summary>
    /// Reference property to the selected GameObject to set as Enabled
    /// </summary>
    public GameObject GameObjectRef;
    /// <summary>
    /// Seconds after ActivateGameObject before DelayedDisableActive deactivates GameObjectRef and
    /// its whole hierarchy. Zero leaves the object active.
    /// </summary>
    public float GameObjectReset;
    /// <summary>
    /// SwitchActivate activates this hierarchy first and then deactivates SwitchGameObjectOff. If
    /// the same object is assigned to both fields, it ends up inactive.
    /// </summary>
    public GameObject SwitchGameObjectOn;
    public GameObject SwitchGameObjectOff;
    /// <summary>
    /// Run in array order after the sound delay and before the main Action. An exception in one
    /// entry is caught inside ProcessExtraAction, so the later entries still run.
    /// </summary>
    public ExtraAction[] ExtraActions;
    public GameObject ObjectToSpawn;
    /// <summary>
    /// ToggleActivate flips this object's activeSelf and applies the new state to every descendant.
    /// </summary>
    public GameObject ToggleGameObject;
    /// <summary>
    /// ToggleEnabled flips only this component's enabled flag. The GameObject's active state is
    /// left alone.
    /// </summary>
    public GUITexture ToggleEnableComponent;
    /// <summary>
    /// Holds the name of an Actions member. When it is empty, PerformAction fills it from Action.
    /// From then on the stored name wins, so later changes to Action have no effect on this
    /// instance.
    /// </summary>
    [HideInInspector]
    public string Choice = string.Empty;

    #endregion

    #region ISimpleEvent support
    /// <summary>
    /// The name the event system uses to link this component to a control event.
    /// </summary>
    public string HandlerName { get { return Name; } }

    // ISimpleEvent: handler for control event, i.e. global control reference event received
    public void HandleEvent()
    {
        // The clip starts before any wait, so with WaitThenAction the action runs as the sound
        // ends.
        UI_Manager.Instance.PlayAudioClip(Sfx);
        // For example, a 1.5 s clip gives a 1.5 s wait, and a missing clip gives 0.
        float waitTime = Sfx ? Sfx.length : 0f;
        waitTime = SfxStyle == AudioPlayStyle.NoWait ? 0f : waitTime;

        // Unity can't start a coroutine on an inactive object. When this object is inactive, the
        // sound still plays but no action runs.
        if (gameObject.activeSelf)
            StartCoroutine(PerformAction(waitTime));
    }
    #endregion

    #region MyCode
    /// <summary>
    /// Runs one extra action. Every case finds its partner objects by tag at call time. If a tag is
    /// missing, the chained GetComponent call throws a NullReferenceException. The outer catch logs
    /// it and returns, which ends only this sub-action.
    /// </summary>
    private void ProcessExtraAction(ExtraAction subAction)
    {
        try
        {
            switch (subAction)
            {
                case ExtraAction.None:
                    break;

                case ExtraAction.FireHS:
                    break;

                case ExtraAction.BuyInApp_Repair:
                    Debug.Log("Clicked Buy In App Repair");

                    // If no object carries the tag, the chained call throws before this point. The
                    // "Can not find" branch below is reached only when the tagged object exists
                    // but has no InAppPurchases anywhere in its hierarchy.
                    InAppPurchases RepairBuy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (RepairBuy)
                    {
                        Debug.Log("Starting an In App Purchase for a REPAIR -> INAPP_REPAIR");
                        // Nothing follows the switch, so this early return on a false result ends
                        // the method just as the break below does.
                        if (!RepairBuy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_REPAIR))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }
                    break;

                // The fuel, co-driver, auto-route, large fuel tank and three coin cases repeat the
                // repair pattern: find the purchase manager, then request one product constant.
                case ExtraAction.BuyInApp_Fuel:
                    Debug.Log("Starting an In App Purchase for a REPAIR -> INAPP_FUEL");
                    InAppPurchases FuelBuy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (FuelBuy)
                    {
                        Debug.Log("Starting an In App Purchase for a REPAIR -> INAPP_FUEL");
                        if (!FuelBuy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_FUEL))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }
                    break;

                case ExtraAction.BuyInApp_CoDriver:
                    InAppPurchases CodriverBuy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (CodriverBuy)
                    {
                        Debug.Log("Starting an In App Purchase for a REPAIR -> INAPP_CODRIVER");
                        if (!CodriverBuy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_CODRIVER))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }
                    break;

                case ExtraAction.BuyInApp_AutoRoute:
                    InAppPurchases AutorouteBuy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (AutorouteBuy)
                    {
                        Debug.Log("Starting an In App Purchase for a REPAIR -> INAPP_AUTOROUTE");
                        if (!AutorouteBuy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_AUTOROUTE))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }
                    break;

                case ExtraAction.BuyInApp_LargeFuelTank:
                    InAppPurchases LargeFuelTankBuy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (LargeFuelTankBuy)
                    {
                        Debug.Log("Starting an In App Purchase for a REPAIR -> INAPP_LARGERFUELTANK");
                        if (!LargeFuelTankBuy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_LARGEFUELTANK))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }

                    break;

                case ExtraAction.BuyInApp_Coin1:
                    InAppPurchases COIN1Buy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (COIN1Buy)
                    {
                        Debug.Log("Starting an In App Purchase for INAPP_COIN1");
                        if (!COIN1Buy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_COIN_1))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }

                    break;

                case ExtraAction.BuyInApp_Coin2:
                    InAppPurchases COIN2Buy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (COIN2Buy)
                    {
                        Debug.Log("Starting an In App Purchase for INAPP_COIN2");
                        if (!COIN2Buy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_COIN_2))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }

                    break;

                case ExtraAction.BuyInApp_Coin3:

                    InAppPurchases COIN3Buy = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponentInChildren(typeof(InAppPurchases)) as InAppPurchases;

                    if (COIN3Buy)
                    {
                        Debug.Log("Starting an In App Purchase for INAPP_COIN3");
                        if (!COIN3Buy.BuyAnInAppItem(InAppPurchases.BuyInAppActual.INAPP_COIN_3))
                            return;
                    }
                    else
                    {
                        Debug.Log("Can not find InAppPurchase Manager");
                    }

                    break;

                // Picks which menu to show from the car's state, in priority order: crash menu,
                // then refuel menu, then level menu. The first menu found is activated and break
                // ends the case. Example: Crashed and OutOfFuel both true with a crash menu
                // present shows only the crash menu. If that tag is missing, the fuel check is
                // tried next.
                case ExtraAction.LoadMenuBasedOnRestartState:
                    AI_CAR CarScript = null;
                    GameObject Car = GameObject.FindGameObjectWithTag("AI_CAR");
                    if (Car)
                    {
                        CarScript = Car.GetComponent<AI_CAR>();
                    }
                    else
                    {
                        Debug.Log("No Car Mofo!");
                    }

                    // Without an AI_CAR component on the tagged car, no menu is activated.
                    if (CarScript)
                    {
                        if (CarScript.Crashed)
                        {
                            GameObject CrashMenu = GameObject.FindGameObjectWithTag("MENU_CRASH");
                            if (CrashMenu)
                            {
                                SetActiveRecurse(CrashMenu, true);
                                break;
                            }
                            else
                            {
                                Debug.Log("No Crash menu Found");
                            }
                        }
                        if (CarScript.OutOfFuel)
                        {
                            GameObject FuelMenu = GameObject.FindGameObjectWithTag("MENU_REFUEL");
                            if (FuelMenu)
                            {
                                SetActiveRecurse(FuelMenu, true);
                                break;
                            }
                            else
                            {
                                Debug.Log("No FUEL menu Found");
                            }
                        }
                        GameObject MenuLevel = GameObject.FindGameObjectWithTag("MENU_LEVEL");

                        if (MenuLevel)
                        {
                            SetActiveRecurse(MenuLevel, true);
                            break;
                        }
                        else
                        {
                            Debug.Log("No Menu Found!");
                        }
                    }
                    break;
                // Clears all stored preferences, then resets the in-memory GameCenterR8 state and
                // zeroes SoftCurrency. It saves before reloading, so the reload reads back the
                // reset values rather than whatever was held before.
                case ExtraAction.ClearSaveData:

                    PlayerPrefs.DeleteAll();
                    PlayerPrefs.Save();
                    GameObject GCManager = GameObject.FindGameObjectWithTag("GCManager");

                    if (GCManager)
                    {
                        GameCenterR8 gcScript = GCManager.GetComponent<GameCenterR8>();

                        if (gcScript)
                        {
                            gcScript.GCReset();
                            gcScript.SoftCurrency = 0;
                            gcScript.SaveData();
                            gcScript.LoadData();
                        }
                    }
                    break;

                case ExtraAction.FBLogin:
                break;

                case ExtraAction.FBLogin_Official:
                    {
                        Debug.Log("FB_Login_Official");
                        // The inner try catches a missing FBManager and logs only the message,
                        // without the stack trace the outer catch would print.
                        try
                        {
                            FBOfficial FBScript = GameObject.FindGameObjectWithTag("FBManager").GetComponent<FBOfficial>();
                            FBScript.LoginToFacebook();
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message.ToString());
                        }
                    }
                    break;

                case ExtraAction.FBChallengeFriends:
                    {
                        Debug.Log("FBChallengeFriends");
                        try
                        {
                            FBOfficial FBScript = GameObject.FindGameObjectWithTag("FBManager").GetComponent<FBOfficial>();
                            FBScript.Challenge();
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message.ToString());
                        }
                    }
                    break;

                case ExtraAction.FBBrag:
                    {
                        Debug.Log("FBBrag");
                        try
                        {
                            FBOfficial FBScript = GameObject.FindGameObjectWithTag("FBManager").GetComponent<FBOfficial>();
                            FBScript.Brag();
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message.ToString());
                        }
                    }
                    break;

                case ExtraAction.FBPublishScore:
                    Debug.Log("FB Publish");
                    {
                        try
                        {
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log(e.Message.ToString());
                        }
                    }
                    break;

            case ExtraAction.FBTest:
                    Debug.Log("FaceBook Test Code...");
                    break;

                // Leaves the hint by loading the level whose name HintSystem holds.
                case ExtraAction.HintClose:
                    HintSystem hScript = GameObject.FindGameObjectWithTag("HintManager").GetComponent<HintSystem>();

                    if (hScript)
                    {
                        Application.LoadLevel(hScript.NextLeveToLoad);
                    }

                    break;


                case ExtraAction.TestFlightFeedback:
                    Debug.Log("TestFight Feedback Test Code...");
                    break;

                // Calls CancelPaintBuy, then hides every descendant of the purchase dialog.
                // SetActiveRecurseChildren leaves the dialog root itself active.
                case ExtraAction.Cancel_Paint_Buy:
                    {
                        Debug.Log("Cancel Paint Buy");
                        GameCenterR8 GCScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

                        GCScript.CancelPaintBuy();


                        GameObject Menu_Purchase = GameObject.FindGameObjectWithTag("MENU_PURCHASE");

                        if (Menu_Purchase)
                        {
                            SetActiveRecurseChildren(Menu_Purchase, false);
                        }
                    }
                    break;

                // Uses the same CancelPaintBuy call as the paint cancel, but hides the children of
                // the no-coin dialog instead.
                case ExtraAction.Cancel_NoCoins:
                    {
                        Debug.Log("Cancel No Coins menu");
                        GameCenterR8 GCScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

                        GCScript.CancelPaintBuy();


                        GameObject Menu_Purchase = GameObject.FindGameObjectWithTag("MENU_NOCOIN");

                        if (Menu_Purchase)
                        {
                            SetActiveRecurseChildren(Menu_Purchase, false);
                        }
                    }
                    break;

                // Completes the purchase set up by Car_Buy_Paint. BuyPaint runs first so the
                // rebuilt paint menu reflects it. Then the dialog's children are hidden, the skin
                // in mCarSkinToUse is applied through SwapCarPaint, and the data is saved.
                // SwapCarPaint also saves at its end.
                case ExtraAction.Confirm_Paint_Buy:
                    {
                        Debug.Log("Buy PAINT CONFIRM");
                        GameCenterR8 GCScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

                        GCScript.BuyPaint();

                        //Refreshing All to select the Window just bought ... 

                        GenerateCarPaintMenu GCPScript = GameObject.FindGameObjectWithTag("CarPaintMenu").GetComponent<GenerateCarPaintMenu>();

                        GCPScript.GeneratePaintMenu(GCScript.iNewCar);


                        GameObject Menu_Purchase = GameObject.FindGameObjectWithTag("MENU_PURCHASE");

                        if (Menu_Purchase)
                        {
                            SetActiveRecurseChildren(Menu_Purchase, false);
                        }

                        SwapCarPaint(GCScript.mCarSkinToUse);
                        GCScript.SaveData();
                    }

                    break;

                // Scene holds the paint index as text, such as "3". An empty or non-numeric value
                // logs and ends the case before any state changes.
                case ExtraAction.Car_Buy_Paint:
                    {
                    Debug.Log("BUY PAINT !!!");

                    GameCenterR8 GCScript2 = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
                    GenerateCarPaintMenu GCPScript2 = GameObject.FindGameObjectWithTag("CarPaintMenu").GetComponent<GenerateCarPaintMenu>();

                    int PickedSkin = 0;

                    if (!string.IsNullOrEmpty(Scene))
                    {

                        if (!int.TryParse(Scene, out PickedSkin))
                        {
                            Debug.LogError("Car Paint selcetion (Scene value) is not an integer... u muppet");
                            return;
                        }
                    }
                    else
                    {
                        Debug.Log("No Car Paint skin selected..");
                        return;
                    }

                    // The chosen paint and its code are stored so that Confirm_Paint_Buy, called
                    // later from the dialog, knows what to buy.
                    GCScript2.iNewPaint = PickedSkin;
                    GCScript2.iNewPaintCode = GCPScript2.CodePaint(PickedSkin);

                    CarManager CarManagerScript = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();

                    CarManagerScript.SetSkinsToPickedcar(GCScript2.mCarToUse);

                    //Work out the code#
                    int iBuyPaintCost = CarManagerScript.mCarInfo[CarManagerScript.CarToUse].mCarPaintCost[PickedSkin];

                    // The comparison is strict. With 100 coins and a cost of 100, the no-coin menu
                    // is shown instead of the purchase dialog.
                    if (GCScript2.SoftCurrency > iBuyPaintCost)
                    {
                        GameObject MenuPaint = GameObject.FindGameObjectWithTag("MENU_PURCHASE");

                        if (!MenuPaint)
                        {
                            Debug.Log("Cant find menu message!!!");
                        }
                        else
                        {
                            Debug.Log("Found Ze menu Mein Mortal");

                            // The pending price is recorded before the confirmation dialog opens.
                            GCScript2.SetPaintCost(PickedSkin, iBuyPaintCost);

                            SetActiveRecurse(MenuPaint, true);
                        }
                    }
                    else
                    {
                        GameObject NoCoinMenu = GameObject.FindGameObjectWithTag("MENU_NOCOIN");

                        if (NoCoinMenu)
                        {
                            SetActiveRecurse(NoCoinMenu, true);
                        }
                    }
                    }
                    break;

                // Previews a paint without buying it. Scene is parsed as the paint index, the skin
                // set is pointed at the pending car (iNewCar), and SwapCarPaint applies the
                // texture and updates the lock icon.
                case ExtraAction.Car_Swap_Paint:
                    {
                        GameCenterR8 GCScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

                        CarManager CarManagerScript = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();

                        int PickedSkin = 0;

                        if (!string.IsNullOrEmpty(Scene))
                        {
                            if (!int.TryParse(Scene, out PickedSkin))
                            {
                                Debug.LogError("Car Paint selcetion (Scene value) is not an integer... u muppet");
                                return;
                            }
                        }
                        else
                        {
                            Debug.Log("No Car Paint skin selected..");
                            return;
                        }

                        CarManagerScript.SetSkinsToPickedcar(GCScript.iNewCar);

                        SwapCarPaint(PickedSkin);
                    }
                    break;

                // Shows a different car in the garage. Scene is parsed as the car index. The model
                // under GARAGE_MENU_CAR is replaced, the car becomes current if it is owned, and
                // the paint menu, car description and stats are refreshed for it.
                case ExtraAction.Car_SwapModel:
                    {
                        CarManager CarManagerScript = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();

                        GameObject[] Menus = GameObject.FindGameObjectsWithTag("Car_Menu");

                        GameCenterR8 GCScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

                        GenerateCarMenu GCM = GameObject.FindGameObjectWithTag("CarMenu").GetComponent<GenerateCarMenu>();

                        GameObject CarPosition = GameObject.FindGameObjectWithTag("GARAGE_MENU_CAR");

                        GenerateCarPaintMenu GCPM = GameObject.FindGameObjectWithTag("CarPaintMenu").GetComponent<GenerateCarPaintMenu>();;

                        int PickedCar = 0;

                        if (!string.IsNullOrEmpty(Scene))
                        {

                            if (!int.TryParse(Scene, out PickedCar))
                            {
                                Debug.LogError("Car selcetion (Scene value) is not an integer... u muppet");
                                return;
                            }
                        }
                        else
                        {
                            Debug.Log("No Car selected..");
                            return;
                        }

                        GCScript.iNewCar = PickedCar;

                        GameObject OldCar = CarPosition.transform.Find("MENU_CAR").gameObject;

                        if (OldCar)
                        {
                            // DestroyImmediate removes the old child at once. With Destroy it
                            // would stay until the end of the frame, and a later Find("MENU_CAR")
                            // in the same frame could return it instead of the new model.
                            GameObject.DestroyImmediate(OldCar);
                        }
                        else
                        {
                            Debug.Log("HA hoo chsse");
                        }


                        GameObject CurrentCar = (GameObject)GameObject.Instantiate(CarManagerScript.mCarInfo[PickedCar].CarMenuModel);
                        // The fixed name lets the next swap find this model with transform.Find.
                        CurrentCar.name = "MENU_CAR";
                        // Assigning parent keeps the world transform, so the three local values
                        // are reset to place the model exactly at the anchor, at unit scale and
                        // with no rotation.
                        CurrentCar.transform.parent = CarPosition.transform;
                        CurrentCar.transform.localPosition = Vector3.zero;
                        CurrentCar.transform.localScale = Vector3.one;
                        CurrentCar.transform.localRotation = Quaternion.identity;

                        bool IsCarBought = false;
                        //Work out if it's bought try to set defult skin and refresh garage if so
                        // refresh paint menu and car description

                        foreach (int BoughtCar in GCScript.mCarsBought)
                        {
                            if (BoughtCar == PickedCar)
                            {
                                CarManagerScript.CarSkinToUse = 0;
                                GCScript.mCarToUse = PickedCar;
                                GCScript.mCarSkinToUse = 0;
                                CarManagerScript.CarToUse = PickedCar;
                                IsCarBought = true;
                                GCScript.SaveData();
                                break;
                            }
                        }

                        // The lock icon is hidden for an owned car and shown for any other.
                        GameObject BoughtIcon = GameObject.FindGameObjectWithTag("MENU_LOCKICON");

                        if (!BoughtIcon)
                        {
                            Debug.Log("No LOCK ICON");
                        }

                        if (BoughtIcon)
                        {
                            if (IsCarBought)
                            {
                                BoughtIcon.GetComponent<UI_Image>().IsVisible = false;
                            }
                            else
                            {
                                BoughtIcon.GetComponent<UI_Image>().IsVisible = true;
                            }
                        }

                        //Refesh The Gui

                        GCM.ChangeSelectedIcon();

                        // Every swap resets the skin and the pending paint to 0, whether or not
                        // the car is owned, before the paint menu is rebuilt for iNewCar.
                        GCScript.mCarSkinToUse = 0;
                        CarManagerScript.CarSkinToUse = 0;

                        GCScript.iNewPaint = 0;

                        GCPM.GeneratePaintMenu(GCScript.iNewCar);

                        GCPM.ChangeSelectedIcon();

                        GetCarDescription GCDesc = GameObject.FindGameObjectWithTag("CAR_DESC").GetComponent<GetCarDescription>();

                        GCDesc.SetNewDesc();

                        GetCarStats GCCarStats = GameObject.FindGameObjectWithTag("CAR_STATS").GetComponent<GetCarStats>();

                        GCCarStats.UpdateCarStats();
                    }
                    break;

                // Follows the same pattern as Car_Buy_Paint: Scene gives the car index, the price
                // comes from mCarInfo[index].Price, and the comparison is strict, so equal
                // currency goes to the no-coin menu.
                case ExtraAction.Car_BuyNew:
                    Debug.Log("Buy Car...");

                    int PickedCarToBuy = 0;

                    if (!string.IsNullOrEmpty(Scene))
                    {

                        if (!int.TryParse(Scene, out PickedCarToBuy))
                        {
                            Debug.LogError("Car selcetion (Scene value) is not an integer... u muppet");
                            return;
                        }
                    }
                    else
                    {
                        Debug.Log("No Car selected..");
                        return;
                    }

                    CarManager CarM = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
                    GameCenterR8 Game = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();


                    int iBuyCarCost = CarM.mCarInfo[PickedCarToBuy].Price;

                    if (Game.SoftCurrency > iBuyCarCost)  
                    {
                        GameObject MenuPaint = GameObject.FindGameObjectWithTag("MENU_PURCHASECAR");

                        if (!MenuPaint)
                        {
                            Debug.Log("Cant find menu message!!!");
                        }
                        else
                        {
                            Debug.Log("Found Ze menu Mein Mortal");

                            Game.SetCarCost(PickedCarToBuy, iBuyCarCost);

                            SetActiveRecurse(MenuPaint, true);
                        }
                    }
                    else
                    {
                        GameObject NoCoinMenu = GameObject.FindGameObjectWithTag("MENU_NOCOIN");

                        if (NoCoinMenu)
                        {
                            SetActiveRecurse(NoCoinMenu, true);
                        }
                    }

                    break;

                // Completes the car purchase. It calls BuyCar, rebuilds the car menu and hides the
                // dialog's children. It then writes iNewCar into Scene and runs Car_SwapModel
                // recursively to display and select the car. Scene keeps that value on this
                // component after the call.
                case ExtraAction.Confirm_Car_Buy:
                    Debug.Log("Confirm Car Buy...");
                    GameCenterR8 GCScript3 = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

                    GCScript3.BuyCar();

                    //Refreshing All to select the Window just bought ... 

                    GenerateCarPaintMenu GCPScript3 = GameObject.FindGameObjectWithTag("CarPaintMenu").GetComponent<GenerateCarPaintMenu>();

                    GenerateCarMenu GCMScript3 = GameObject.FindGameObjectWithTag("CarMenu").GetComponent<GenerateCarMenu>();

                    GCMScript3.GenerateCarMenuItems();

                    GameObject Menu_Purchase3 = GameObject.FindGameObjectWithTag("MENU_PURCHASECAR");

                    if (Menu_Purchase3)
                    {
                        SetActiveRecurseChildren(Menu_Purchase3, false);
                    }

                    GCScript3.iNewPaint = 0;

                    Scene = GCScript3.iNewCar.ToString();

                    ProcessExtraAction(ExtraAction.Car_SwapModel);
                    break;

                case ExtraAction.Cancel_Car_Buy:
                    {
                        Debug.Log("Cancel Car Buy...");
                        GameCenterR8 GCScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

                        GCScript.CancelPaintBuy();


                        GameObject Menu_Purchase = GameObject.FindGameObjectWithTag("MENU_PURCHASECAR");

                        if (Menu_Purchase)
                        {
                            SetActiveRecurseChildren(Menu_Purchase, false);
                        }
                    }
                    break;

                // Clears the board's paused flag, provided a RacerBoard sits on the GameBoard
                // object.
                case ExtraAction.Game_UnPause:
                    Debug.Log("Set game to Unpaused....");

                    RacerBoard RacerScript = GameObject.FindGameObjectWithTag("GameBoard").GetComponent<RacerBoard>();

                    if (RacerScript)
                    {
                        RacerScript.Paused = false;
                    }

                    break;

                case ExtraAction.Game_TurnOfObjectives:
                    RacerBoard RacerScriptO = GameObject.FindGameObjectWithTag("GameBoard").GetComponent<RacerBoard>();

                    if (RacerScriptO)
                    {
                        RacerScriptO.ShowObjectives = false;

                    }

                    break;

                // Turns off the tutorial hint, then hides objectives and unpauses the board in a
                // single step.
                case ExtraAction.Game_TurnOffHint:
                    Debug.Log("Turn off hints and unpause....");

                    TurorialManager TOScript = GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TurorialManager>();
                    if (TOScript)
                    {
                        TOScript.TurnOffHint();
                    }

                    RacerBoard RacerScript2 = GameObject.FindGameObjectWithTag("GameBoard").GetComponent<RacerBoard>();

                    if (RacerScript2)
                    {
                        RacerScript2.ShowObjectives = false;
                        RacerScript2.Paused = false;
                    }
                    break;

            case ExtraAction.GetScoresFromToday:
                Debug.Log("Get Scores From Today");
		
                    break;
            case ExtraAction.GetScoresFromWeek:
                Debug.Log("Get Scores From Week");
		
                    break;
            case ExtraAction.GetScoresFromAllTime:
                Debug.Log("Get Scores From All Time");
		
                    break;
            case ExtraAction.GetScoresFromFriends:

                Debug.Log("Get Scores From Friends");
		
                    break;

                // Finds the menu by name rather than by tag. GameObject.Find returns only active
                // objects, so an already hidden menu takes the "not found" path. Only the root and
                // its direct children are deactivated, not deeper descendants.
                case ExtraAction.KillCrashMenu:
                    {
                    // do something for build 1.2 on back button in level..
                    var CrashMenu = GameObject.Find("MENU_Crash");

                    if (CrashMenu) {
                        Debug.Log("Found Crash Menu");
                        CrashMenu.SetActive(false);
			CrashMenu.SetActive(false);
			
			foreach(Transform Trans in CrashMenu.transform)
			{
				Trans.gameObject.SetActive(false);
			}
                    }
                    else
                    {
                        Debug.Log("NOT FOUND CRASH MENU");
                    }
                    }
                    break;

                case ExtraAction.GameCenterAppleMenu:
                    {
                        Debug.Log("Calling GC Menu Normal..");
                    }
                    break;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Applies paint index iPaintSelection to the pending car. It stores the paint and its code,
    /// puts the texture on the first material of every Car_Menu-tagged renderer, and selects the
    /// paint only if its code is owned. The lock icon is hidden only when both paint and car are
    /// owned. Finally it refreshes the paint menu selection and saves.
    /// </summary>
    public void SwapCarPaint(int iPaintSelection)
    {
        CarManager CarManagerScript = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();

        GameObject[] Menus = GameObject.FindGameObjectsWithTag("Car_Menu");

        GameCenterR8 GCScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

        GenerateCarPaintMenu GCPM = GameObject.FindGameObjectWithTag("CarPaintMenu").GetComponent<GenerateCarPaintMenu>();

        GCScript.iNewPaint = iPaintSelection;
        GCScript.iNewPaintCode = GCPM.CodePaint(iPaintSelection);

        CarManagerScript.SetSkinsToPickedcar(GCScript.iNewCar);

        // Swap the car paints over...
        foreach (GameObject Menu in Menus)
        {
            MeshRenderer renderer = Menu.GetComponent<MeshRenderer>();

            // An out-of-range index, such as -1 or a value equal to mCarPaints.Length, leaves the
            // textures unchanged. The ownership and icon steps below still run.
            if (iPaintSelection >= 0 && iPaintSelection < CarManagerScript.mCarPaints.Length)
            {
                if (renderer)
                {
                    // Reading materials gives this renderer its own material instances, so the
                    // texture change does not alter the shared material asset.
                    renderer.materials[0].mainTexture = CarManagerScript.mCarPaints[iPaintSelection];
                }
                else
                {
                    Debug.Log("Can't find Mesh Renderer");
                }
            }
        }

        bool bIsBoughtPaint = false;

        // Ownership is matched by paint code (iNewPaintCode), not by index. Only an owned paint
        // becomes CarSkinToUse and mCarSkinToUse.
        foreach (int Skin in GCScript.mCarSkinsBought)
        {
            if (Skin == GCScript.iNewPaintCode)
            {
                CarManagerScript.CarSkinToUse = iPaintSelection;
                GCScript.mCarToUse = CarManagerScript.CarToUse;
                GCScript.mCarSkinToUse = CarManagerScript.CarSkinToUse;
                bIsBoughtPaint = true;
                break;
            }
        }

        bool bIsBoughtCar = false;


        // With no break, the loop scans the whole list. The result is the same either way.
        foreach (int Car in GCScript.mCarsBought)
        {
            if (Car == GCScript.iNewCar)
            {
                bIsBoughtCar = true;
            }
        }

        GameObject BoughtIcon = GameObject.FindGameObjectWithTag("MENU_LOCKICON");

        if (!BoughtIcon)
        {
            Debug.Log("No LOCK ICON");
        }

        if (BoughtIcon)
        {
            if (bIsBoughtPaint && bIsBoughtCar)
            {
                BoughtIcon.GetComponent<UI_Image>().IsVisible = false;
            }
            else
            {
                BoughtIcon.GetComponent<UI_Image>().IsVisible = true;
            }
        }

        GCPM.ChangeSelectedIcon();
        GCScript.SaveData();

    }

    /// <summary>
    /// Sets every descendant to state but leaves ToggleGameObject's own active flag unchanged. The
    /// dialog cancel cases use it to hide the content while the root stays active.
    /// </summary>
    public void SetActiveRecurseChildren(GameObject ToggleGameObject, bool state)
    {

        foreach (Transform child in ToggleGameObject.transform)
        {
            if (child.transform.childCount > 0)
            {
                SetActiveRecurse(child.gameObject, state);
            }
            child.gameObject.SetActive(state);
        }
    }
    /// <summary>
    /// Sets the object and then every descendant, depth first. Descendants are set explicitly
    /// because a child that was deactivated on its own would stay hidden even after its parent is
    /// activated. A child with children is set by the recursion and then set again just after,
    /// which has the same result.
    /// </summary>
    public void SetActiveRecurse(GameObject ToggleGameObject, bool state)
    {
        ToggleGameObject.SetActive(state);
        foreach (Transform child in ToggleGameObject.transform)
        {
            if (child.transform.childCount > 0)
            {
                SetActiveRecurse(child.gameObject, state);
            }
            child.gameObject.SetActive(state);
        }
    }
    #endregion

    /// <summary>
    /// Steps run in a fixed order: resolve the action name, wait, run the extra actions, then run
    /// the main action.
    /// </summary>
    IEnumerator PerformAction(float wait)
    {
        // Additional code to ensure that this action performs from LEVEL file Actions(2.1) or Actions(2.0)
        if (Choice.Length == 0)
            Choice = Action.ToString();

        // Enum.Parse throws for a name that is not in Actions. That ends the coroutine before the
        // wait, the extra actions or the main action.
        Actions action = (Actions)System.Enum.Parse(typeof(Actions), Choice);

        if (wait > 0)
            yield return new WaitForSeconds(wait);

        if (ExtraActions.Length > 0)
        {
            foreach (ExtraAction subAction in ExtraActions)
                ProcessExtraAction(subAction);
        }

        switch (action)
        {
            case Actions.None:
                break;

            case Actions.Quit:
                // protect against DontDestroyOnLoad and GUIControls. I.e. if root object is a Bootstrap prefab ...                
                Destroy(GameObject.Find(transform.root.name));
                break;

            case Actions.LoadScene:
                // An empty Scene does nothing rather than trying to load a scene with no name.
                if (string.IsNullOrEmpty(Scene) == true)
                    break;
                Application.LoadLevel(Scene);
                break;

            case Actions.ShowWebPage:
                Platform.ShowWebPage(URL);
                break;

            case Actions.PlayMovie:
                Platform.PlayMovie(Video);
                break;


            case Actions.SetResource:
                // The is check skips the action when ResourceControl is unassigned or does not
                // implement IResource.
                if (ResourceControl is IResource)
                    (ResourceControl as IResource).ResourceValue = ResourceName;
                break;

            case Actions.RecordSample:
                Platform.Sample_Record();
                break;

            case Actions.RecordStop:
                Platform.Sample_Record_Stop();
                break;

            case Actions.RecordPause:
                Platform.Sample_Record_Pause();
                break;

            case Actions.PlaybackSample:
                Platform.Sample_Playback_Recording();
                break;

            case Actions.PlaybackSampleStop:
                Platform.Sample_Playback_Stop();
                break;

            case Actions.PlayAnimation:
                if (Animation)
                    Animation.Play();
                break;

            case Actions.StopAnimation:
                if (Animation)
                    Animation.Stop();
                break;


            case Actions.EmitParticles:
                // Emission starts only if the emitter is not already on. Repeated events while it
                // emits therefore don't start extra disable coroutines.
                if (ParticleEmitter && ParticleEmitter.emit == false)
                {
                    ParticleEmitter.emit = true;
                    if (EmitDuration > 0)
                    {
                        StartCoroutine(DelayedDisableEmit(EmitDuration, ParticleEmitter));
                    }
                }
                break;

            case Actions.ActivateGameObject:
                // Activation runs only when the object is currently inactive, so a pending reset
                // coroutine is not stacked by repeated events.
                if (GameObjectRef && GameObjectRef.activeSelf == false)
                {
                    SetActiveRecurse(GameObjectRef, true);
                    if (GameObjectReset > 0)
                        StartCoroutine(DelayedDisableActive(GameObjectReset, GameObjectRef));
                }
                break;

            case Actions.SwitchActivate:
                {
                    Debug.Log("Switch Activate");

                    if (SwitchGameObjectOn)
                    {
                        SetActiveRecurse(SwitchGameObjectOn, true);
                    }

                    if (SwitchGameObjectOff)
                    {
                        SetActiveRecurse(SwitchGameObjectOff, false);
                    }
                }
                break;
            case Actions.ToggleActivate:
                {
                    if (ToggleGameObject)
                    {
                        bool state = !ToggleGameObject.activeSelf;
                        SetActiveRecurse(ToggleGameObject, state);
                    }
                }
                break;
            case Actions.ToggleEnabled:
                {
                    if (ToggleEnableComponent)
                    {
                        bool state = !ToggleEnableComponent.enabled;
                        ToggleEnableComponent.enabled = state;
                    }
                }
                break;
        }

    }

    #region Private Methods

    
    /// <summary>
    /// The coroutine runs on this component. If this object is deactivated or destroyed before the
    /// delay ends, the emitter is never turned off.
    /// </summary>
    private IEnumerator DelayedDisableEmit(float waitSeconds, ParticleEmitter pe)
    {
        yield return new WaitForSeconds(waitSeconds);
        pe.emit = false;
    }

    /// <summary>
    /// It deactivates the whole hierarchy, matching the recursive activation. It stops in the same
    /// way if this object is deactivated first.
    /// </summary>
    private IEnumerator DelayedDisableActive(float waitSeconds, GameObject obj)
    {
        yield return new WaitForSeconds(waitSeconds);
        SetActiveRecurse(obj, false);
    }

    #endregion
}
