/*
 * Runs one race board. It reads level rows and a grid layout from text assets, builds a grid of
 * block instances under BoardRoot, places the car on the Start block and then, in each LateUpdate
 * once the objectives screen is dismissed, advances the countdown, block swaps, pickups, flags,
 * refuels, slowdowns and car speed. Cells are identified by block names of the form "H{x} V{y}
 * {prefab}", which SetBlock writes and the lookup methods parse back, so every position lookup
 * depends on that naming. Shared counters, timers and the score multiplier are advanced by the
 * car's CubeChanged event and the Update methods. NextLevel, RestartGame and the two Continue
 * methods reset them together. Progress, score and currency are loaded from and saved to
 * pGCManager, and purchase flags from pPurchaseManager change the car's fuel use, co-driver and
 * demo mode.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;
using System.Collections.Generic;

public class RacerBoard : MonoBehaviour
{
	//
	// Private
	//	
	
	private const float kRotateBlockAmount = 90.0f;
	/// <summary>
	/// Angle in degrees the Progress gauge reaches when every flag of the level is taken;
	/// UpdateLogic multiplies the flag fraction by it and clamps, so 2 of 3 flags gives about 46.7
	/// degrees.
	/// </summary>
	private const float kProgressMaxRotation = 70.0f;
	/// <summary>
	/// Number of previously visited block indexes kept in mIndexHistory. Until the history holds 11
	/// entries, swaps pick any random cell; after that they pick from cells the car has recently
	/// left.
	/// </summary>
	private const int kHistoryLength = 11;
	/// <summary>
	/// Cap for multipliers stacked by bonus pickups: a x2 pickup taken at x4 gives x8, and another
	/// x2 then stays at 8. Flag pickups assign their multiplier directly and do not pass through
	/// this cap.
	/// </summary>
	private const int kMaxMultiplier = 8;	
	/// <summary>
	/// Seconds the start countdown runs from. DoCountdown shows READY while above 4, then ticks 3,
	/// 2, 1 before the car is set driving.
	/// </summary>
	private const float kCountDownReset = 5.0f;
	/// <summary>
	/// Set by DoStats when a run's stats are recorded, so UpdateScoreToSocialMedia does not count
	/// the run twice; every restart or continue path clears it.
	/// </summary>
	private bool SubmitScoresOnce = false;

	/// <summary>
	/// Time at which UpdateScoreToSocialMedia recorded stats; the end-of-run block in UpdateLogic
	/// compares Time.time against it and then clears it to zero.
	/// </summary>
	private float ContTime = 0.0f;
	
	// Added for NextLevel
	private bool bCheckPointPassed = false;
	
	/// <summary>
	/// Makes the crash or out-of-fuel handling in UpdateLogic run only once per run; the restart
	/// and continue paths clear it.
	/// </summary>
	private bool ExecuteOnce = false;
	
	/// <summary>
	/// Returned by BlockStyleFromName, which chooses kCorner for any name containing "Corner" and
	/// kStraight for every other name.
	/// </summary>
	private enum BlockStyle
	{
		kStraight,
		kCorner,
	}
	
	/// <summary>
	/// Chooses the prefab ReplaceBlock instantiates: a random normal prefab whose name differs from
	/// the old block's, LevelUpPrefab for a checkpoint, or FinishLine for the level end.
	/// </summary>
	private enum ReplaceType
	{
		kReplaceRandom,
		kReplaceEnd,
		kReplaceFinish,
	}
	
	/// <summary>
	/// One weighted category for random block choice. SetupCategories fills AvailablePrefabs with
	/// the BlockPrefabs whose tag has this Category and lays the Percentage values end to end as
	/// [RangeStart, RangeEnd); GetCategoryRandomBlockPrefab then draws an integer from 0 to 99
	/// against those ranges.
	/// </summary>
	[Serializable]
	public class CategoryProbability
	{
		private List<GameObject> mAvailablePrefabs = new List<GameObject>();
		
		public BlockTag.BlockCategory Category;
		/// <summary>
		/// Width of this category's slice of the 0 to 100 draw. With two entries of 60 and 40 the
		/// ranges become [0,60) and [60,100); if the widths sum to less than 100, draws beyond the
		/// last range match no category and yield null.
		/// </summary>
		public float Percentage = 0.0f;
		
		public float RangeStart { get; set; }
		public float RangeEnd { get; set; }
		public List<GameObject> AvailablePrefabs { get { return mAvailablePrefabs; } }
	}

	//
	// Public
	//
	
	public AI_CAR Car = null;
	
	/// <summary>
	/// Prefab instantiated by TakenSlowdown. UpdateSlowdown and the reset paths find the live copy
	/// by the tag "SlowdownTimer", not through this reference.
	/// </summary>
	public GameObject SlowDownTimer = null;
	
    public GameObject InGameUI = null;
    public UI_Label Status = null;
    public UI_Label Score = null;
	public UI_Label Odo = null;
	public UI_Label Multiplier = null;
	
	public UI_Label DbgSpeed = null;
	public UI_Label DbgLevel = null;
	
	public GameObject Progress = null;
	public GameObject CountDownObj = null;
	public GameObject FlagObj = null;
	public GameObject CheckPointObj = null;
	public GameObject LevelUpObj = null;
	public GameObject CrashedObj = null;
	public GameObject OutOfFuelObj = null;
	public GameObject ResetObj = null;
	public GameObject PausedObj = null;
	
	public UI_ScrollControl LevelUIObj = null;
	public SpeedControl SpeedCtrlObj = null;
	
	/// <summary>
	/// SetCheckpointTargets sets the alpha of the first NumFlags entries to 255, so the array needs
	/// at least as many entries as the level's flag count.
	/// </summary>
	public UI_Image[] TargetFlags = null;
	
	private bool LastPaused = false;
	public GameObject PesronalHiScore = null;
	
	
	public float PersonalHiScoreLiveTime = 3.5f;
	public UI_Label CurrencyLabel = null;
	
	/// <summary>
	/// UpdateLogic grants one soft currency and zeroes pGCManager.BlocksForBonus whenever that
	/// count reaches CurrencyModifier * 0.5. With the default 0.5 the threshold is 0.25, so each
	/// block counted by Car_CubeChanged grants one unit.
	/// </summary>
	public float CurrencyModifier = 0.50f;
	
	/// <summary>
	/// Overwritten in Start from the chosen car's info. UpdateCarSpeed adds 5 * CarfAccel per frame
	/// while below target and subtracts 5 * CarfDecel while at or above it: 2.25 and 3.25 with
	/// these defaults.
	/// </summary>
	public float CarfAccel = 0.45f;
	public float CarfDecel = 0.65f;
	
	public GameObject FuelAlarmObj = null;
	public GameObject BlockSelectorObj = null;
	public GameObject GameMusic = null;
	public GameObject ObjectiveScreen = null;
	
	/// <summary>
	/// Recomputed by CreateGrid so the grid sits around the origin. For a 6 by 6 grid with 2.5
	/// spacing it becomes about (-6.30, 0, -6.20).
	/// </summary>
	public Vector3 BaseOffset = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// World spacing per grid column x; VOffset is the spacing per row y. Cell (2,3) sits at
	/// BaseOffset + (5, 0, 7.5) with these defaults.
	/// </summary>
	public Vector3 HOffset = new Vector3(2.5f, 0.0f, 0.0f);
	public Vector3 VOffset = new Vector3(0.0f, 0.0f, 2.5f);
	
	//
	// Prefabs
	//
	
	public CategoryProbability[] SwapProbabilities = null; 
	
	public AudioSource BlockRotateSfx = null;
	public RacerCamera CameraLogic = null;
	/// <summary>
	/// The grid file stores indexes into this array. RandomizeGrid keeps the cells whose prefab tag
	/// is a special game type and redraws the rest from the weighted categories.
	/// </summary>
	public GameObject[] BlockPrefabs = null;
	public GameObject WarningPrefab = null;
	public GameObject LevelUpPrefab = null;
	public GameObject FinishPrefab = null;
	public GameObject FinishLine = null;
	public GameObject[] BonusPrefabs = null;

	public GameObject WinScreen = null;
	public GameObject StageWinScreen = null;

	public GameObject FlagPrefab = null;
	public GameObject RefuelPrefab = null;
	
	public GameObject BoardRoot = null;
	public GameObject BoardOthers = null;
	/// <summary>
	/// First line "X,Y" sets the grid size; every other line holds comma-separated indexes into
	/// BlockPrefabs, one per cell in x-major order. A line that is not all integers makes int.Parse
	/// throw.
	/// </summary>
	public TextAsset Grid = null;
	/// <summary>
	/// One level per line of seven comma-separated fields: start speed, end speed, flag count,
	/// blocks needed for flags 1 to 3, and a base level name. Lines starting with "//" are skipped.
	/// </summary>
	public TextAsset Levels = null;
	
	public bool Initialised = false;
	public bool Paused = false;
	/// <summary>
	/// Counts down from kCountDownReset each start; UpdateLogic runs the countdown branch while it
	/// is at least 1.
	/// </summary>
	float CountDown = kCountDownReset;
	
	public int CubeScore = 100;
	
	/// <summary>
	/// A warning marker appears after SwapFrequency - SwapWarning seconds (7 with the defaults) and
	/// the marked block is replaced after SwapFrequency seconds (10).
	/// </summary>
	public int SwapFrequency = 10;
	public int SwapWarning = 3;
	
	/// <summary>
	/// A bonus spawns once mBonusCountUp passes BonusFrequency. The counter is not reset at spawn,
	/// so an untaken bonus is removed after BonusTimeout, about 15 seconds later with these
	/// defaults.
	/// </summary>
	public int BonusFrequency = 15;
	/// <summary>
	/// A refuel spawns after RefuelFrequency seconds and an untaken one is removed once the same
	/// counter passes RefuelTimeout, about 60 seconds later with these defaults.
	/// </summary>
	public int RefuelFrequency = 30;
	
	public int BonusTimeout = 30;
	public int RefuelTimeout = 90;
	
	/// <summary>
	/// Seconds after which the score multiplier falls back to 1. Taking a pickup that raises the
	/// multiplier restarts this timer.
	/// </summary>
	public int MultiplierLife = 10;
	
	/// <summary>
	/// Lowest speed allowed while a slowdown is active. MaxCarSpeed bounds the user-controlled
	/// range: userSpeed is NormalizedValue * (MaxCarSpeed - StartSpeed).
	/// </summary>
	public int MinCarSpeed = 30;
	public int MaxCarSpeed = 90;
	
	//
	// Common objects that are used across differing gameplay states
	// are stored here as they only need checking and updated in one place.
	//	
	public bool Flag1 = false;
	/// <summary>
	/// Flag1 to Flag3 mirror mFlagCount &gt; 0, &gt; 1 and &gt; 2 at the end of each UpdateFlags.
	/// In the tutorial, Flag1 decides whether speed ramps up at all.
	/// </summary>
	public bool Flag2 = false;
	public bool Flag3 = false;//added for nextLevel
	
	List<AudioSource> mAudioSourceComponents = new List<AudioSource>();
		
	/// <summary>
	/// Defaults overwritten by the grid file. Cell (x, y) maps to index x * GridSizeX + y, so on a
	/// 6 by 6 grid (2,3) is 15, and GetXYFromIndex(15) gives back x = 2, y = 3.
	/// </summary>
	int GridSizeX = 6;
	int GridSizeY = 6;
	
	/// <summary>
	/// Prefab index for each cell, stored at the same x * GridSizeX + y position that CreateGrid
	/// reads back.
	/// </summary>
	int[] BlockIndexes = null;
	/// <summary>
	/// Live block instance per cell, filled by SetBlock. ReplaceBlock swaps entries in place, so
	/// positions stay fixed while the objects change.
	/// </summary>
	GameObject[] Blocks = null;	
	/// <summary>
	/// Seconds since the last swap, pickup and refuel reset; all three stop advancing when
	/// mGamePlaying is false or the game is paused, because Time.deltaTime is 0 at a time scale of
	/// 0.
	/// </summary>
	float mSwapCountUp = 0.0f;
	float mBonusCountUp = 0.0f;	
	float mRefuelCountUp = 0.0f;

	public int mScore = 0;
	/// <summary>
	/// Applied to every score change in ModifyScore. It is reset to 1 by restarts, by UpdateLogic
	/// after MultiplierLife seconds, and raised by bonus and flag pickups.
	/// </summary>
	int mScoreMultiplier = 1;
	
	/// <summary>
	/// Blocks entered since the run began, shown on the odometer.
	/// </summary>
	int mTotalBlockCount = 0;
	/// <summary>
	/// Blocks entered since the last start or continue. DoStats adds it to the distance totals, and
	/// UpdateCarSpeed compares it with mBlockCountPerCheckPoint.
	/// </summary>
	int mBlockCountPerGo = 0;
	/// <summary>
	/// Value of mBlockCountPerGo when the last flag was taken. The difference between the two is
	/// the number of blocks since that flag, which drives the speed ramp.
	/// </summary>
	int mBlockCountPerCheckPoint = 0;
	
	/// <summary>
	/// Flags taken in the current level; reaching the level's NumFlags sets mLevelEndReady.
	/// </summary>
	int mFlagCount = 0;
	/// <summary>
	/// Blocks entered since the last flag was taken; reaching the level's BlocksPerFlag value for
	/// the next flag spawns it.
	/// </summary>
	int mFlagBlockCount = 0;
	float mMultiplierCountUp = 0.0f;
	
	/// <summary>
	/// True from the end of the countdown until the run stops. It gates the swapper, pickups, flags
	/// and refuels.
	/// </summary>
	bool mGamePlaying = false;
	/// <summary>
	/// True from the READY phase of the countdown. Outside the tutorial, RotateBlock ignores input
	/// while it is false.
	/// </summary>
	bool mUserPlaying = false;
	
	/// <summary>
	/// Indexes of the last kHistoryLength blocks the car has left, oldest first. The swapper draws
	/// from it once it is full, so swaps land on cells the car has recently driven.
	/// </summary>
	List<int> mIndexHistory = new List<int>();
	
	/// <summary>
	/// Makes the first swap of a run skip both timers: the marker is placed one frame and the block
	/// replaced the next. It is cleared after that swap and set again by each restart path.
	/// </summary>
	bool mForceSwap = true;
	
	// Clone ready to replace
	public GameObject mActiveWarningPrefab = null;
	/// <summary>
	/// Effect objects spawned when a bonus, flag or refuel is taken. Each is destroyed before it is
	/// replaced, and by the reset paths.
	/// </summary>
	GameObject mActiveBonusPrefabFx = null;
	GameObject mActiveFlagPrefabFx = null;
	GameObject mActiveRefuelPrefabFx = null;
	
	// Board reference = (H0 V0) pickup for example
	GameObject mBlockToSwap = null;
	/// <summary>
	/// Board reference strings such as "H2 V3" are compared as strings so that the swap target,
	/// bonus, refuel, flag and car never share a cell; null means no cell is claimed.
	/// </summary>
	string mBlockToSwapBoardRef = null;
	
	// Only applies at game start
	GameObject mInitialSwap = null;
	
	// Board reference = (H0 V0) pickup for example
	string mBonusBlockBoardRef = null;	
	/// <summary>
	/// Live bonus object, or null. Its cell is kept in mBonusBlockBoardRef and freed when the
	/// object is destroyed.
	/// </summary>
	public GameObject mActiveBonusPrefab = null;
	
	
	/// <summary>
	/// Cell holding the live refuel object; UpdateRefuels spawns a new one only while
	/// mActiveRefuelPrefab is null.
	/// </summary>
	string mRefuelBlockBoardRef = null;
	public GameObject mActiveRefuelPrefab = null;

	/// <summary>
	/// Cell and object of the active flag. UpdateFlags spawns a flag only while the reference is
	/// null.
	/// </summary>
	string mFlagBlockBoardRef = null;
	GameObject mActiveFlagPrefab = null;
	
	/// <summary>
	/// Set by TakenPickup, TakenFlag and TakenRefuel and consumed by the next matching Update
	/// method, which acts only if the matching object still exists.
	/// </summary>
	bool mTakenPickup = false;
	bool mTakenFlag = false;
	bool mTakenRefuel = false;

	/// <summary>
	/// While true, LateUpdate shows ObjectiveScreen and returns before any gameplay update.
	/// </summary>
	public bool ShowObjectives = true;
	
	/// <summary>
	/// Finish-line block once the swapper has placed it. Candidate swap targets exclude it.
	/// </summary>
	GameObject mLevelEndBlock = null;
	/// <summary>
	/// Block that UpdateFlags replaced with LevelUpPrefab under the active flag. Once the flag is
	/// taken, it becomes the next swap target.
	/// </summary>
	GameObject mLevelCheckpointBlock = null;
	/// <summary>
	/// One entry per valid line of the Levels asset. A level's row index is (stage - 1) *
	/// MaxLevelsPerStage + level, so stage 1 level 7 reads row 7.
	/// </summary>
	GameLevels[] mLevels = null;
	int mCurrentLevel = 0;
	int mCurrentStage = 0;
	/// <summary>
	/// Set each frame in UpdateLogic when every flag is taken. The swapper then picks a non-edge
	/// cell and sets mLevelEndPending, so the next swap places FinishLine there.
	/// </summary>
	public bool mLevelEndReady = false;
	public bool mLevelEndPending = false;
	/// <summary>
	/// Start and end times of the current slowdown. UpdateSlowdown ends it once Time.time passes
	/// SlowEnd.
	/// </summary>
	float SlowStart = 0;
	float SlowEnd = 0;
	/// <summary>
	/// While true, UpdateCarSpeed aims for SpeedCtrlObj.SlowDownTarget instead of the level or user
	/// speed.
	/// </summary>
	public bool SlowdownCar = false;
	float SlowDownValue = 0.0f;
	float SlowDownTime = 0.0f;
	/// <summary>
	/// True while a flag object is on the board.
	/// </summary>
	public bool mFlagActive = false;
	
	int iNewCurrency = 0;
	
	/// <summary>
	/// Found by tag in Start. When no object with the tag exists, Start falls back to creating a
	/// bare instance.
	/// </summary>
	InAppPurchases pPurchaseManager;
	GameCenterR8 pGCManager;
	NewFade pGUIFade;
	
	/// <summary>
	/// Set once in Start. DoStats adds Time_GameEnded - Time_GameStarted to the total play time.
	/// </summary>
	[HideInInspector]
	public float Time_GameStarted = 0.0f;
	
	[HideInInspector]
	public float Time_GameEnded = 0.0f;
	
	void OnEnable()
	{
	}
	
	/// <summary>
	/// Deactivates the car object that Start activated.
	/// </summary>
	void OnDisable()
	{
		if(Car)
		{
			Car.gameObject.SetActive(false);	
		}
	}
	
	/// <summary>
	/// Levels per stage in the row index formula. LevelUp treats a level count that is a multiple
	/// of 50 as the end of the stage.
	/// </summary>
	private const int MaxLevelsPerStage = 50;
	/// <summary>
	/// UpdateCarSpeed clamps mCurrentStage to this, so only stage 1 rows are addressed.
	/// </summary>
	private const int MaxStages = 1;
	
	/// <summary>
	/// Binds the car chosen in CarManager to this board: activates it, gives it back-references,
	/// copies the chosen car's acceleration values, subscribes to its block-change event, and sets
	/// up purchases, the save-data manager and the block categories. Board construction waits for
	/// the first LateUpdate.
	/// </summary>
	void Start()
	{
		CarManager pCarManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
		Car = pCarManager.mCarData[pCarManager.CarToUse];
		pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		pGUIFade = GameObject.FindGameObjectWithTag("GUI_FADE").GetComponent<NewFade>();
		
		Car.gameObject.SetActive(true);
		Car.enabled = true;
		Car.Track = this;
		// The car receives the BoardRoot child found by name, not the BoardRoot field.
		Car.BoardRoot = transform.FindChild("BoardRoot").gameObject;
		Car.FuelAlarmObj = FuelAlarmObj;
		
		
		// The car itself comes from pCarManager.CarToUse, while the acceleration values are
		// indexed by pGCManager.mCarToUse.
		CarfAccel = pCarManager.mCarInfo[pGCManager.mCarToUse].Acceleration;
		CarfDecel = pCarManager.mCarInfo[pGCManager.mCarToUse].Deceleration;
		
		
		// Removing the handler before adding it keeps a single subscription if Start runs again
		// against the same car.
		Car.CubeChanged -= Car_CubeChanged;
		Car.CubeChanged += Car_CubeChanged;
		
		//Is this the tutorial level?
		if(Application.loadedLevelName != "Tutorial")
		{
			//load level
			Car.CoDriver = false;
			//check the game manager obj for the  purchases script
			GameObject IAP = GameObject.FindGameObjectWithTag("InAppPurchaseManager");
			// Outside the tutorial the purchase state is applied only when a manager component
			// exists; otherwise a bare instance is created so later reads of its flags have an
			// object.
			pPurchaseManager = IAP != null ? IAP.GetComponent<InAppPurchases>() : null;
			
			if(!pPurchaseManager)
			{
				pPurchaseManager = new InAppPurchases();	
			}
			else
			{
				pPurchaseManager.DebugState();
				
				ApplyPurchases();
				
			}
			
		}
		else
		{
			// The tutorial always runs with the co-driver on and lights its indicator, whatever
			// has been purchased.
			Car.CoDriver = true;
			GameObject CoDriverLight = GameObject.FindGameObjectWithTag("PurchasedLightCoDriver");
			
			if(CoDriverLight)
			{
				CoDriverLight.GetComponent<UI_Image>().IsVisible = true;
			}
		}
		
		GameObject s =  GameObject.FindGameObjectWithTag("GCManager");
		// Looks up the manager a second time, replacing the reference taken above; with no tagged
		// object, a bare instance is created so LoadData can still be called.
		pGCManager = s != null ? s.GetComponent<GameCenterR8>() : null;
		
		if(!pGCManager)
		{
			pGCManager = new GameCenterR8();	
		}
		else
		{
			
		}
		
		pGCManager.LoadData();
		
		Time_GameStarted = Time.time;
		
		// The category ranges must exist before the first LateUpdate calls RandomizeGrid, which
		// draws every non-special cell from them.
		SetupCategories();
	}
	
	/// <summary>
	/// IDs are one-based: ID 1 returns the base level name of row 0.
	/// </summary>
	public string GetlevelNameViaID(int ID)
	{
		return mLevels[ ID -1 ].BaseLevel;
	}
	
	/// <summary>
	/// Hides the three purchase indicator images; UpdateLogic calls this when a run ends by crash
	/// or empty tank.
	/// </summary>
	void ClearPurchaseLights()
	{
		GameObject LargeFuelLight = GameObject.FindGameObjectWithTag("PurchasedLightLargeFuelTank");
		if(LargeFuelLight)
		{
			LargeFuelLight.GetComponent<UI_Image>().IsVisible = false;
		}
		
		LargeFuelLight = GameObject.FindGameObjectWithTag("PurchasedLightCoDriver");
		if(LargeFuelLight)
		{
			LargeFuelLight.GetComponent<UI_Image>().IsVisible = false;
		}
		
		LargeFuelLight = GameObject.FindGameObjectWithTag("PurchasedLightAutoDriver");
		if(LargeFuelLight)
		{
			LargeFuelLight.GetComponent<UI_Image>().IsVisible = false;
		}
		
	}
	
	/// <summary>
	/// Copies each of the three purchase flags onto the car (fuel rate, co-driver, demo mode) and
	/// shows or hides the matching indicator. If the reference is gone it is looked up again, and
	/// the method returns when the tagged object has no purchase component.
	/// </summary>
	void ApplyPurchases()
	{
		if(!pPurchaseManager)
		{
			GameObject IAP = GameObject.FindGameObjectWithTag("InAppPurchaseManager");
			if(IAP)
			{
				pPurchaseManager = IAP.GetComponent<InAppPurchases>();
				if(!pPurchaseManager)
				{
					return;
				}
				
			}
		}
		
		if(pPurchaseManager.m_bExtraLargeFuelTank)
		{
			//Double petrol...
			Car.kFuelVelocityModifier = Car.kFuelVelocityModifier * 0.5f; // a Halving is double the time :)
			GameObject LargeFuelLight = GameObject.FindGameObjectWithTag("PurchasedLightLargeFuelTank");
			if(LargeFuelLight)
			{
				LargeFuelLight.GetComponent<UI_Image>().IsVisible = true;
			}
		}
		else
		{
			Car.kFuelVelocityModifier = Car.kFuelVelocityModifier * 1f;
			GameObject LargeFuelLight = GameObject.FindGameObjectWithTag("PurchasedLightLargeFuelTank");
			if(LargeFuelLight)
			{
				LargeFuelLight.GetComponent<UI_Image>().IsVisible = false;
			}
		}
		
		
		if(pPurchaseManager.m_bCoDriver)
		{
			Car.CoDriver = true;
			GameObject CoDriverLight = GameObject.FindGameObjectWithTag("PurchasedLightCoDriver");
			
			if(CoDriverLight)
			{
				CoDriverLight.GetComponent<UI_Image>().IsVisible = true;
			}
		}
		else
		{
			Car.CoDriver = false;
			GameObject CoDriverLight = GameObject.FindGameObjectWithTag("PurchasedLightCoDriver");
			
			if(CoDriverLight)
			{
				CoDriverLight.GetComponent<UI_Image>().IsVisible = false;
			}
		}
	
		if(pPurchaseManager.m_bAutoRoute)
		{
			// The auto-route purchase puts the car in demo mode.
			Car.DemoMode = true;
			GameObject AutoDriveLight = GameObject.FindGameObjectWithTag("PurchasedLightAutoDriver");
			
			if(AutoDriveLight)
			{
				Debug.Log("Found bjec");
				AutoDriveLight.GetComponent<UI_Image>().IsVisible = true;
			}
		}
		else
		{
			Car.DemoMode = false;
			GameObject AutoDriveLight = GameObject.FindGameObjectWithTag("PurchasedLightAutoDriver");
			if(AutoDriveLight)
			{
				AutoDriveLight.GetComponent<UI_Image>().IsVisible = false;
			}
		}
		
		
	}

	/// <summary>
	/// Builds the board on the first call, in a fixed order: level rows, grid file, randomized
	/// prefab indexes, block instances, then the car on the Start block. Each step reads what the
	/// previous one produced. Later calls wait out fades and the objectives screen, then run the
	/// gameplay updates.
	/// </summary>
	void LateUpdate()
	{
		if(!Initialised)
		{
			LoadLevels();
			LoadGrid();
			RandomizeGrid();
			
			CreateGrid();
			
			InitCar(true);
			
			Car.AlignWithGround(true, 0.0f);
			
			if(Application.loadedLevelName == "Tutorial")
			{
				mCurrentStage = 1;
				mCurrentLevel = 0;
				CurrencyLabel.Text = "DEMO";
			}
			else
			{
				// Stage numbers start at 1, because the row index subtracts 1 from the stage.
				mCurrentStage = pGCManager.CurrentStage;
				mCurrentLevel = pGCManager.CurrentLevel;
				CurrencyLabel.Text = pGCManager.SoftCurrency.ToString();
			}
			
			// Needs mLevels, the stage and the level, so it must come after the lines above.
			SetCheckpointTargets();
				
			//Set score to 0 only for tutorial level
			if(Application.loadedLevelName == "Tutorial")
			{
				mScore = 0;
			}
			
			// A score carried from the previous level is restored and taken back out of
			// TotalScore, because DoStats adds the whole run score again at the end. With
			// TotalScore 5000 including a carried 1200, TotalScore drops to 3800, and a run ending
			// at 2000 brings it to 5800.
			if(pGCManager.CurrentScore != 0 && Application.loadedLevelName != "Tutorial")
			{
				mScore = pGCManager.CurrentScore;
				pGCManager.TotalScore -= pGCManager.CurrentScore;
				pGCManager.CurrentScore = 0;
				pGCManager.SaveData();
			}
			else
			{
				mScore = 0;
				pGCManager.iHighestBonusLevel = -1;	
			}
			
			
			
			if(Score != null)
			{
				// Pads the score to six digits, so 1234 shows as "001234".
				Score.Text = string.Format("{0:d6}", mScore);
			}
			
			Initialised = true;
			
			
			if(LevelUIObj != null)
			{
				LevelUIObj.Index = mCurrentLevel;
				LevelUIObj.GetComponentInChildren<UI_Label>().Text = (mCurrentLevel + 1).ToString();
			}
		}
		
		// While the screen fades nothing else runs, including UpdateTime, so timers and pause
		// state are held.
		if(pGUIFade.IsFading())
		{
			return;	
		}
		
		if(ShowObjectives)
		{
			//Stop Levwel from updating.
			if(!ObjectiveScreen.activeSelf)
			{
				SetActiveRecurse(ObjectiveScreen, true);	
			}
			return;
		}
		
		bool crashed = Car != null && Car.Crashed;
		bool outOfFuel = Car != null && Car.OutOfFuel;
		bool haltCar = Car != null && Car.HaltCar; //Car has hit the finish line
		bool bIsHalted = Car != null &&  Car.IsHalted;
		// True unless the car has crashed, run dry or come to a halt.
		bool playable = !(crashed || outOfFuel || bIsHalted);
		
		
		if(playable)
		{
			// UpdateFlags runs before UpdateSwapper so a checkpoint block queued by a taken flag
			// is used as the swap target in the same frame.
			UpdatePickups();
			UpdateFlags();
			UpdateRefuels();
			UpdateSlowdown();
			UpdateSwapper();
		}
		
		// These run even when the car cannot play, so pause handling and the end-of-run screens
		// still happen.
		UpdateTime();
		UpdateLogic();
		
	}
	
	/// <summary>
	/// Block nearest the car, chosen by the car's FindNearestObject over the whole grid; null when
	/// there is no car.
	/// </summary>
	GameObject CurrentCarBlock()
	{
		if(Car != null)
		{
			//Find block that the car is on
			return Car.FindNearestObject(Blocks);
		}
		
		return null;
	}
	
	/// <summary>
	/// Board reference such as "H2 V3" for the car's cell, or null when no block is found.
	/// </summary>
	string CurrentCarBoardReference()
	{
		GameObject alignedBlock = CurrentCarBlock();
		
		if(alignedBlock != null)
		{
			return GetBlockBoardReference(alignedBlock);
		}
		
		return null;

	}
	

	public bool GamePlaying
	{
		get { return !Paused && mGamePlaying; }
	}	
	
	public bool UserPlaying
	{
		get { return !Paused && mUserPlaying; }
	}	
	
	/// <summary>
	/// Turns the named block ("H2 V3 ..." form) by 90 degrees about the down axis, except the block
	/// under the car. Outside the tutorial this is ignored while paused or before the countdown's
	/// READY phase.
	/// </summary>
	public void RotateBlock(string name, bool Human = false)
	{
		if(Paused || (!mUserPlaying))
		{
			if(Application.loadedLevelName != "Tutorial")
			{		
				return;
			}
		}
		
		GameObject block = BlockFromName(name);
		if(block)
		{
			// The block the car is on can't be rotated
			if(CurrentCarBlock() == block)
			{
				return;
			}
				
			
			Transform modblock =  block.transform;
			// This RotateAround overload takes radians: 90 * PI / 180 is about 1.571.
			modblock.RotateAround(Vector3.down, ((Mathf.PI/180) * kRotateBlockAmount));
			
			if(Human && BlockSelectorObj != null)
			{
				
				// Deactivating first means SetActive(true) always switches the selector from
				// inactive to active, even when it was already showing.
				if(BlockSelectorObj.activeSelf)
				{
					BlockSelectorObj.SetActive(false);
				}
				
				BlockSelectorObj.SetActive(true);
				BlockSelectorObj.transform.position = modblock.position;
			}
			
			if(BlockRotateSfx != null)
			{
				BlockRotateSfx.Play();
			}
			
			// The car's route is refreshed so it follows the rotated block's layout.
			RefreshAITrack();
		}
	}

	void RefreshAITrack()
	{
		if(Car != null)
		{
			Car.RefreshAITrack();
		}		
	}
	
	/// <summary>
	/// Parses every non-comment line with exactly seven fields into a GameLevels entry, in file
	/// order; other lines are skipped, and a non-numeric field in the first six makes int.Parse
	/// throw.
	/// </summary>
	void LoadLevels()
	{
		StringReader reader = null;
		
		reader = new StringReader(Levels.text);
		
		List<GameLevels> levels = new List<GameLevels>();
		
		string nextLine = reader.ReadLine();
		while(nextLine != null)
		{
			if(nextLine.StartsWith("//") == false)
			{
				string[] items = nextLine.Split(',');
				
				//Also check we have the correct amount of values. i.e 7
				if(items.Length == 7)
				{
					//We have seven items, populate 
					GameLevels level = new GameLevels();
					level.Init();
					level.StartSpeed = int.Parse(items[0]);
					level.EndSpeed = int.Parse(items[1]);
					level.NumFlags = int.Parse(items[2]);
					level.BlocksPerFlag1 = int.Parse(items[3]);
					level.BlocksPerFlag2 = int.Parse(items[4]);
					level.BlocksPerFlag3 = int.Parse(items[5]);
					level.BaseLevel = items[6];
					
					// The array copy lets UpdateCarSpeed index the per-flag block counts by flag
					// number.
					level.BlocksPerFlagArray[0] = level.BlocksPerFlag1;
					level.BlocksPerFlagArray[1] = level.BlocksPerFlag2;
					level.BlocksPerFlagArray[2] = level.BlocksPerFlag3;
					
					levels.Add(level);
				}
				
				
			}
			
			nextLine = reader.ReadLine();
		}
		
		mLevels = levels.ToArray();
	}
	
	/// <summary>
	/// Makes a target-flag image visible for each flag of the current level; stage 1 level 0 reads
	/// row 0.
	/// </summary>
	void SetCheckpointTargets()
	{		
		int CurrentLevelIndex = (mCurrentStage - 1) * MaxLevelsPerStage + mCurrentLevel;
		for(int flagIndex = 0; flagIndex < mLevels[CurrentLevelIndex].NumFlags; flagIndex++)
		{
			TargetFlags[flagIndex].Colour.a = 255;
		}
	}
	
	/// <summary>
	/// A value type: UpdateCarSpeed's tutorial adjustments change only its local copy, never the
	/// entry stored in mLevels. BlocksPerFlagArray is a reference, so it stays shared between
	/// copies.
	/// </summary>
	public struct GameLevels
	{
		public int StartSpeed;
		public int EndSpeed;
		public int NumFlags;
		public int BlocksPerFlag1;
		public int BlocksPerFlag2;
		public int BlocksPerFlag3;
		public string BaseLevel;
		
		public int[] BlocksPerFlagArray;
		public void Init()
		{
			StartSpeed = 0;
			EndSpeed = 0;
			NumFlags = 0;
			// -1 marks a per-flag block count that has not been read.
			BlocksPerFlag1 = -1;
			BlocksPerFlag2 = -1;
			BlocksPerFlag3 = -1;
			BaseLevel = string.Empty;
			BlocksPerFlagArray = new int[3];
		}
	}
	
	/// <summary>
	/// Matches anywhere in the name, so any name containing "Corner" counts as a corner.
	/// </summary>
	BlockStyle BlockStyleFromName(string name)
	{
		BlockStyle style = BlockStyle.kStraight;
		
		if(name.Contains("Corner"))
		{
			style = BlockStyle.kCorner;
		}
		
		return style;
	}
	
	/// <summary>
	/// Strips every H and V, splits on spaces and needs at least three parts, so "H2 V3 Corner"
	/// becomes x 2, y 3, while a bare "H2 V3" returns null. Parse failures are swallowed and also
	/// return null.
	/// </summary>
	GameObject BlockFromName(string name)
	{
		GameObject block = null;
		try
		{
			name = name.Replace("H", string.Empty);
			name = name.Replace("V", string.Empty);
			
			string[] items = name.Split(' ');
			if(items.Length > 2)
			{
				int x = int.Parse(items[0]);
				int y = int.Parse(items[1]);
				block = GetBlock(x, y);
			}
		}
		catch(Exception)
		{
		}

		return block;
	}
	
	/// <summary>
	/// Reads the grid asset. Only the first line, and only when it has exactly two fields, sets the
	/// grid size; every other line is parsed as block indexes and appended in order.
	/// </summary>
	void LoadGrid()
	{		
		//Read a local set of grid coordinates
		StringReader reader = new StringReader(Grid.text);
		List<int> indexes = new List<int>();
		
		string nextLine = reader.ReadLine();
		int lineNumber = 0;
		while(nextLine != null)
		{
			string[] items = nextLine.Split(',');
			
			if(lineNumber == 0 && items.Length == 2)
			{
				GridSizeX = int.Parse(items[0]);
				GridSizeY = int.Parse(items[1]);
			}
			else
			{
				foreach(string item in items)
				{
					indexes.Add(int.Parse(item));
				}
			}

			nextLine = reader.ReadLine();
			
			lineNumber++;
		}
		
		BlockIndexes = indexes.ToArray();
	
	}
	
	/// <summary>
	/// For every cell whose prefab in the file is not a special game type, draws weighted random
	/// prefabs until one is neither special nor, on an edge cell, of the Straight category. Special
	/// cells such as the start keep their file index.
	/// </summary>
	void RandomizeGrid()
	{
		for(int i = 0; i < BlockIndexes.Length; i++)
		{
			int j = BlockIndexes[i];
			GameObject block = BlockPrefabs[j];
			
			BlockTag tag = block.GetComponent<BlockTag>();
			if(tag == null || !tag.IsSpecialGameType)
			{
				bool hasInvalidEdge = false;
				do
				{
					block = GetCategoryRandomBlockPrefab();
					
					BlockIndexes[i] = FindIndexForBlockPrefab(block);
					tag = block.GetComponent<BlockTag>();
					// Edge cells reject Straight-category blocks; special types are rejected on
					// every cell, so they appear only where the file puts them.
					hasInvalidEdge = IsEdgeFromIndex(i) && tag.Category == BlockTag.BlockCategory.Straight;
					hasInvalidEdge |= tag.IsSpecialGameType;
				}
				while(hasInvalidEdge);
			}
		}
	}
	
	/// <summary>
	/// Compares object references, so only the exact prefab objects in BlockPrefabs match; -1 means
	/// not found.
	/// </summary>
	int FindIndexForBlockPrefab(GameObject blockPrefab)
	{
		for(int i = 0; i < BlockPrefabs.Length; i++)
		{
			GameObject block = BlockPrefabs[i];
			if(block == blockPrefab)
			{
				return i;
			}
		}
		
		//don't want this
		return -1;
	}
	
	/// <summary>
	/// Destroys every block and extra object from the previous board, then instantiates one block
	/// per cell from BlockIndexes. Old colliders are disabled first because Destroy takes effect
	/// only at the end of the frame.
	/// </summary>
	void CreateGrid()
	{
		BaseOffset = new Vector3(-(GridSizeX/2.38f) * HOffset.x, 0.0f, -(GridSizeY/2.42f) * VOffset.z);	
			
		List<GameObject> children = new List<GameObject>();
		
		foreach(Transform child in BoardRoot.transform)
		{
			Collider[] cs = child.GetComponentsInChildren<Collider>();
			foreach(Collider c in cs)
			{
				c.enabled = false;
			}
			
			children.Add(child.gameObject);
		}
		
		foreach(Transform child in BoardOthers.transform)
		{
			children.Add(child.gameObject);
		}
		
		// Children are collected first and destroyed afterwards, so the loops over the transforms
		// do not run while objects are being destroyed.
		children.ForEach((child) => Destroy(child));
		
		if(BlockIndexes != null)
		{
			Blocks = new GameObject[GridSizeX * GridSizeY];
			for(int x = 0; x < GridSizeX; x++)
			{
				for(int y = 0; y < GridSizeY; y++)
				{	
					// For cell (2,3) with 2.5 spacing this is (5, 0, 7.5), added to BaseOffset.
					Vector3 gridPos = (HOffset * (float)x) + (VOffset * (float)y);
					Vector3 pos = BaseOffset + gridPos;
					GameObject prefab = BlockPrefabs[BlockIndexes[GetBlockIndex(x,y)]];
					GameObject block = (GameObject)Instantiate(prefab, pos, new Quaternion());
					block.transform.parent = BoardRoot.transform;
					SetBlock(x, y, block);
				}
			}
		}
	}
	

	/// <summary>
	/// Parses the block's name for its cell and returns x * GridSizeX + y.
	/// </summary>
	public int GetBlockIndex(GameObject block)
	{
		string prefabName;
		int  x;
		int y;
		
		GetBlockPositionAndPrefabName(block, out x, out y, out prefabName);
		
		return GetBlockIndex(x, y);
	}
	
	
	/// <summary>
	/// Builds a cell identity from the block's name: a block named "H2 V3 Corner" gives "H2 V3".
	/// These strings are what the swap, pickup and flag placement compare.
	/// </summary>
	public string GetBlockBoardReference(GameObject block)
	{
		string prefabName;
		int  x;
		int y;
		
		GetBlockPositionAndPrefabName(block, out x, out y, out prefabName);
		
		return string.Format("H{0} V{1}", x, y);
	}
	
	/// <summary>
	/// Inverse of GetBlockBoardReference. A null reference returns cell (0,0); a malformed one
	/// makes int.Parse throw.
	/// </summary>
	GameObject GetBlockFromBoardReference(string boardReference)
	{
		if(boardReference == null)
		{
			return GetBlock(0,0);	
		}
		
		string name = boardReference;
		
		name = name.Replace("H", string.Empty);
		name = name.Replace("V", string.Empty);
		
		string[] items = name.Split(' ');
		int x = int.Parse(items[0]);
		int y = int.Parse(items[1]);
		return GetBlock(x,y);
	}
	
	int GetBlockIndex(int x, int y)
	{
		return (x * GridSizeX) + y;
	}
	
	/// <summary>
	/// Inverse of the x * GridSizeX + y layout: index 15 on a 6-wide grid gives x 2, y 3.
	/// </summary>
	void GetXYFromIndex(int index, out int x, out int y)
	{
		x = index / GridSizeX;
		y = index - x * GridSizeX;
	}
	
	/// <summary>
	/// True for the outer ring of cells; on a 6 by 6 grid, any cell with x or y equal to 0 or 5.
	/// </summary>
	bool IsEdge(int x, int y)
	{
		bool isEdge = x == 0 || y == 0;
		isEdge |= x == (GridSizeX - 1) || y == (GridSizeY - 1);
		
		return isEdge;
	}
	
	public bool IsEdgeFromIndex(int index)
	{
		int x;
		int y;
		GetXYFromIndex(index, out x, out y);
		
		return IsEdge(x, y);
	}
	
	public GameObject GetBlock(int index)
	{
		return Blocks[index];
	}
	
	public int GetBlockListSize()
	{
		return Blocks.Length;
	}
	
	public GameObject GetBlock(int x, int y)
	{
		return Blocks[(x * GridSizeX) + y];
	}

	/// <summary>
	/// Shows or hides the mesh of one route child of a block: route 0 uses "ROUTE", and 1, 2 and 3
	/// use "ROUTE_B", "ROUTE_C" and "ROUTE_D". Other route numbers change nothing, and a bad index
	/// or other exception is logged and ignored.
	/// </summary>
	public void VisualPathsOnCube(int index, int route, bool onOrOff)
	{
		try
		{
			string Path = "ROUTE";
			switch(route)
			{
				case 0:	// Not necessary, but so much clarity
					break;				
				case 1:
					Path = Path + "_B";
					break;
				case 2:
					Path = Path + "_C";
					break;
				case 3:
					Path = Path + "_D";
					break;
			}
			
			Transform t = Blocks[index].transform.Find(Path);
			if(t == null)
			{
				Debug.Log("FUCKITYS NULL SHITE FUCk");
				return;	
			}
			
			GameObject ChosenPath = Blocks[index].transform.Find(Path).gameObject;
			
			if(!ChosenPath)
			{
				Debug.Log("Norkssss");
				return;	
			}
			
			MeshRenderer gRender = ChosenPath.GetComponent<MeshRenderer>();
			if(!gRender)
			{
				Debug.Log("Major Norks...");
				return;	
			}
			
			switch(route)
			{
			
			case 0:	// Not necessary, but so much clarity
				gRender.enabled = onOrOff;
				break;				
			case 1:
				gRender.enabled = onOrOff;
				break;
			case 2:
				gRender.enabled = onOrOff;
				break;
			case 3:
				gRender.enabled = onOrOff;
				break;
			}
		}
		catch(Exception)
		{
			Debug.Log("Was a Crashity type warnign here");
		}
		return;
	}
	
	/// <summary>
	/// Stores the block in its cell and renames it so the name carries the cell. "Corner(Clone)" at
	/// (2,3) becomes "H2 V3 Corner", which every name parser here depends on. Untagged and Normal
	/// blocks get a random extra turn.
	/// </summary>
	void SetBlock(int x, int y, GameObject block)
	{
		Blocks[(x * GridSizeX) + y] = block;
		block.name = string.Format("H{0} V{1} {2}", x, y, block.name).Replace("(Clone)", string.Empty);
		
		BlockTag tag = block.GetComponent<BlockTag>();
		if(tag == null || tag.Type == BlockTag.GameType.Normal)
		{
			// Random.Range with integers excludes the upper bound, so this yields 0, 90 or 180
			// degrees.
			float rotation = UnityEngine.Random.Range(0, 3) * 90;
			block.transform.Rotate(Vector3.up, rotation);
			
		}
		
		// Gives the block's event component a back-reference to this board.
		RacerEvents events = (RacerEvents)block.GetComponent(typeof(RacerEvents));
		if(events != null)
		{
			events.BoardManager = this;
		}
	}
	
	/// <summary>
	/// Picks random cells until one is acceptable. Without edges the integer range [1, size - 1)
	/// gives 1 to 4 on a 6-wide grid; with edges it gives 0 to 5. When hazards are not allowed,
	/// hazard blocks are rejected and the loop draws again.
	/// </summary>
	GameObject GetRandomBlock(bool allowEdges, bool allowHazard)
	{
		//Returns a non edge block for swapping
		GameObject block = null;
		do
		{
			//Get Random Block Index, this is for the rows 1-5
			int diff = allowEdges == true ? 0 : 1;
			int randomX = UnityEngine.Random.Range(0 + diff, GridSizeX - diff);
			int randomY = UnityEngine.Random.Range(0 + diff, GridSizeY - diff);
			block = GetBlock(randomX, randomY);
			
			if(!allowHazard)
			{
				block = GetBlockGameType(block) == BlockTag.GameType.Hazard ? null : block;
			}
		}
		while(block == null);
		
		return block;
	}
	
	/// <summary>
	/// Draws weighted prefabs until one is of Normal game type and its name differs from ignore, so
	/// a random swap always changes the block's kind.
	/// </summary>
	GameObject GetRandomBlockPrefab(string ignore)
	{
		//Returns a non edge block for swapping
		GameObject prefab = null;
		do
		{
			prefab = GetCategoryRandomBlockPrefab();
			
			if(ignore != null && prefab.name == ignore)
			{
				prefab = null;
			}
			//Validate
			else if(GetBlockGameType(prefab) != BlockTag.GameType.Normal)
			{
				prefab = null;
			}
		}
		while(prefab == null);
		
		return prefab;
	}	
	
	/// <summary>
	/// Splits a block name written by SetBlock into cell and prefab name. A prefab name containing
	/// spaces keeps only its first word, and any H or V letters in it are removed.
	/// </summary>
	void GetBlockPositionAndPrefabName(GameObject block, out int x, out int y, out string name)
	{
		string newName = block.name;
		newName = newName.Replace("H", string.Empty);
		newName = newName.Replace("V", string.Empty);
		string[] items = newName.Split(' ');
		x = int.Parse(items[0]);
		y = int.Parse(items[1]);
		name = items[2];
	}
	
	/// <summary>
	/// Untagged blocks count as Normal.
	/// </summary>
	BlockTag.GameType GetBlockGameType(GameObject block)
	{
		BlockTag.GameType type = BlockTag.GameType.Normal;
		BlockTag tag = block.GetComponent<BlockTag>();
		if(tag != null)
		{
			type = tag.Type;
		}
		return type;
	}
	
	/// <summary>
	/// Puts a new block in the old block's cell with the same position and rotation, tells the car
	/// about the exchange before destroying the old one, and returns the new block. On any
	/// exception it logs and returns the old block unchanged.
	/// </summary>
	GameObject ReplaceBlock(GameObject oldBlock, ReplaceType replaceType)
	{
		//This method sets the checkpoint or final target at random.
		try
		{
			Transform oldTransform = oldBlock.transform;
			
			int x;
			int y;
			string name;
			GetBlockPositionAndPrefabName(oldBlock, out x, out y, out name);
			
			GameObject prefab = null;
			switch(replaceType)
			{
			case ReplaceType.kReplaceEnd:
				prefab = LevelUpPrefab;
				break;
			case ReplaceType.kReplaceFinish:
				prefab = FinishLine;
				break;			
			case ReplaceType.kReplaceRandom:
				prefab = GetRandomBlockPrefab(name);
				break;
			}
			
			GameObject block = (GameObject)Instantiate(prefab, oldTransform.position, oldTransform.rotation);
			block.transform.parent = BoardRoot.transform;
			// SetBlock renames the new block and, for Normal blocks, turns it again by a random 0,
			// 90 or 180 degrees on top of the copied rotation.
			SetBlock(x, y, block);
			
			if(Car != null)
			{
				Car.ReplaceBlock(oldBlock, block);
			}
			
			Destroy(oldBlock);
			
			return block;
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
			return oldBlock;
		}
	}
	
	/// <summary>
	/// Always resets the speed control. When asked to restart the car, it moves the car to the
	/// first Start-tagged block and resets it. If no Start block exists the car is not moved, but
	/// Reset still runs.
	/// </summary>
	void InitCar(bool RestartCar = true)
	{
		//First check none of our objects are null.
		if(Car == null)
		{
			//We maybe trying to create out car befpre we have created the cars instance.
			return;
		}
		
		if(SpeedCtrlObj != null)
		{
			SpeedCtrlObj.Reset();
		}
				
		if(RestartCar)
		{

			foreach(GameObject block in Blocks)
			{
				//grab block components
				BlockTag startTag = block.GetComponent<BlockTag>();
				
				if(startTag != null && startTag.Type == BlockTag.GameType.Start)
				{			
					// Clearing the chosen route lets the start block's traversal begin again.
					startTag.mChosenRoute = -1; // Reset Block traversal.
					
					//initial car position does not align if all the
					//objects's pivots are not central.
					float y = block.transform.localEulerAngles.y;
					Vector3 blockPos = block.transform.position;
					
					//Additional offets are to align the car in the correct Junciton
					Vector2 boffset = new Vector2(startTag.Offset.x, startTag.Offset.y);
					// The tag's offset is rotated by the block's yaw so the car lands in the same
					// junction however the start block is turned.
					VectorUtil.Rotate(ref boffset, y);
					
					// The car keeps its current height; only x and z come from the block.
					Car.transform.position = new Vector3(blockPos.x + boffset.x, Car.transform.position.y, blockPos.z + boffset.y);
					Car.transform.rotation = Quaternion.identity;
					Car.transform.Rotate(Vector3.up, y + startTag.Rotation);
					
					// The start block becomes the first swap target once the car drives off it.
					mInitialSwap = block;
					break;
				}
			}
			
			// Runs only when restarting.
			Car.Reset(RestartCar);
		}
	}
	
	/// <summary>
	/// Applies the multiplier and keeps the score from going negative: 100 points at x4 adds 400.
	/// </summary>
	public void ModifyScore(int scoreAmount)
	{
		scoreAmount *= mScoreMultiplier;
		mScore = Mathf.Clamp(mScore + scoreAmount, 0, Int32.MaxValue);
	}
	
	/// <summary>
	/// Called through the car's CubeChanged event each time it enters a new block. It scores
	/// CubeScore, advances the block counters and the currency counter, and records the block just
	/// left in mIndexHistory, dropping the oldest entry beyond 11.
	/// </summary>
	void Car_CubeChanged()
	{
		ModifyScore(CubeScore);
		mTotalBlockCount++;		
		mFlagBlockCount++;
		mBlockCountPerGo++;
		pGCManager.BlocksForBonus++;		
		
		if(Car.CurrentCube == mLevelEndBlock)
		{
		}
		
		if(Car.PreviousCube != null)
		{
			int index = GetBlockIndex(Car.PreviousCube);
			mIndexHistory.Add(index);
			
			if(mIndexHistory.Count > kHistoryLength)
			{
				mIndexHistory.RemoveAt(0);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the board in the current scene for the level saved in pGCManager and clears all
	/// per-level state, while the score mScore carries over. Purchase state is reapplied and the
	/// countdown restarts.
	/// </summary>
	public void NextLevel()
	{
		//Clear out any  slowdown objects
		GameObject SlowdownTimer = GameObject.FindGameObjectWithTag("SlowdownTimer");
		if(SlowdownTimer)
		{
			SlowdownCar = false;
			Destroy(SlowdownTimer);
		}
		pGCManager.LoadData();
		// The score carried into this level is taken back out of TotalScore, as at a scene's start,
		// because DoStats adds the whole run score again at the end.
		pGCManager.TotalScore -= pGCManager.CurrentScore;
		pGCManager.CurrentScore = 0;
		pGCManager.SaveData();
		mCurrentLevel = pGCManager.CurrentLevel;
		
		if(LevelUIObj != null)
		{
			LevelUIObj.Index = mCurrentLevel;
			LevelUIObj.GetComponentInChildren<UI_Label>().Text = (mCurrentLevel + 1).ToString();
		}
		
		ApplyPurchases();
		SubmitScoresOnce = false;
		// The new grid must be drawn before it is instantiated, and the car placed only after
		// that, because InitCar searches the new blocks for the Start tag.
		RandomizeGrid();
		
		if(CameraLogic != null)
		{
			CameraLogic.Reset();
		}
		
		CreateGrid();
		InitCar(true);
		
		mScoreMultiplier = 1;
		mCurrentLevel = pGCManager.CurrentLevel;
		mLevelEndReady = false;
		mLevelEndPending = false;
		mLevelEndBlock = null;
		mMultiplierCountUp = 0.0f;

		mTotalBlockCount = 0;
		mBlockCountPerGo = 0;
		mFlagBlockCount = 0;
		mFlagCount = 0;
		Flag1 = Flag2 = Flag3 = false;		
		
		mIndexHistory.Clear();
		
		Car.RefreshAITrack();	
		
		mGamePlaying = false;
		// The first swap of the new level happens without waiting for the timers.
		mForceSwap = true;
		
		SpeedCtrlObj.Reset();
		
		if(mActiveWarningPrefab != null)
		{
			DestroyObject(mActiveWarningPrefab);
			mActiveWarningPrefab = null;
			mBlockToSwap = null;
		}
		
		mSwapCountUp = 0.0f;
		
		if(mActiveBonusPrefab != null)
		{
			DestroyObject(mActiveBonusPrefab);
			mActiveBonusPrefab = null;
			mBonusBlockBoardRef = null;
		}
		
		mBonusCountUp = 0.0f;
		
		if(mActiveFlagPrefab != null)
		{
			DestroyObject(mActiveFlagPrefab);
			mActiveFlagPrefab = null;
			mFlagBlockBoardRef = null;
		}
		mFlagActive = false;
		
		if(mActiveRefuelPrefab != null)
		{
			DestroyObject(mActiveRefuelPrefab);
			mActiveRefuelPrefab = null;
			mRefuelBlockBoardRef = null;
		}
		
		mRefuelCountUp = 0.0f;
		
		if(mActiveBonusPrefabFx != null)
		{
			DestroyObject(mActiveBonusPrefabFx);
			mActiveBonusPrefabFx = null;
		}
		
		if(mActiveFlagPrefabFx != null)
		{
			DestroyObject(mActiveFlagPrefabFx);
			mActiveFlagPrefabFx = null;
		}
		
		if(mActiveRefuelPrefabFx != null)
		{
			DestroyObject(mActiveRefuelPrefabFx);
			mActiveRefuelPrefabFx = null;
		}
		
		
		Car.Crashed = false;
		
		// Resetting this puts UpdateLogic back into the countdown branch.
		CountDown = kCountDownReset;
		
		//Start Objct that swopes
		ShowGameObject(InGameUI, true, true);
		ShowGameObject(CountDownObj, false);
		ShowGameObject(FlagObj, true);
		ShowGameObject(CheckPointObj, false);
		ShowGameObject(LevelUpObj, false);
		ShowGameObject(CrashedObj, false);
		ShowGameObject(OutOfFuelObj, false);
		ShowGameObject(GameMusic, true);
		ShowGameObject(ResetObj, false);
		
		try
		{
			// The try/catch absorbs the case where no object carries the tag.
			UI_Label StatusL = GameObject.FindGameObjectWithTag("LABEL_SCORE").GetComponent<UI_Label>();
			if(StatusL)
			{
				StatusL.Text = "000000";
			}	
		}
		catch(System.Exception)
		{
		}
		
        
		//OK
		Paused = false;
		ExecuteOnce = false;
		
		UnPauseSFX();
	}
	
	/// <summary>
	/// Like NextLevel, but also zeroes the score and the checkpoint snapshot, resets the day-night
	/// environment, and in the tutorial turns the co-driver on instead of applying purchases.
	/// </summary>
	public void RestartGame()
	{
		
		if(pGCManager)
		{
			mCurrentLevel = pGCManager.CurrentLevel;
			pGCManager.iHighestBonusLevel = -1;
		}
		
		if(Application.loadedLevelName != "Tutorial")
		{
			ApplyPurchases();
		}
		else
		{
			Car.CoDriver = true;
			GameObject CoDriverLight = GameObject.FindGameObjectWithTag("PurchasedLightCoDriver");
			
			if(CoDriverLight)
			{
				CoDriverLight.GetComponent<UI_Image>().IsVisible = true;
			}
			
			mCurrentLevel = 1;
			
		}
		
		//Clear out any  slowdown objects
		GameObject SlowdownTimer = GameObject.FindGameObjectWithTag("SlowdownTimer");
		if(SlowdownTimer)
		{
			SlowdownCar = false;
			Destroy(SlowdownTimer);
		}
		
		SubmitScoresOnce = false;
		RandomizeGrid();
		
		if(CameraLogic != null)
		{
			CameraLogic.Reset();
		}
		
		CreateGrid();
		InitCar(true);
		
		mScore = 0;
		mScoreMultiplier = 1;
		mCurrentLevel = pGCManager.CurrentLevel;
		mLevelEndReady = false;
		mLevelEndPending = false;
		mLevelEndBlock = null;
		mMultiplierCountUp = 0.0f;

		mTotalBlockCount = 0;
		mBlockCountPerGo = 0;
		mFlagBlockCount = 0;
		mFlagCount = 0;
		Flag1 = Flag2 = Flag3 = false;		
		mBlockCountPerCheckPoint = 0;
		
		mIndexHistory.Clear();
		
		Car.RefreshAITrack();	
		
		mGamePlaying = false;
		mForceSwap = true;
		
		SpeedCtrlObj.Reset();
		
		// Resets the day-night environment when an object carries that tag.
		GameObject DayNight = GameObject.FindGameObjectWithTag("DayNight");
		
		if(DayNight)
		{
			Environment pDayNight = DayNight.GetComponent<Environment>();
			pDayNight.Reset();
		}
		
		

		if(mActiveWarningPrefab != null)
		{
			DestroyObject(mActiveWarningPrefab);
			mActiveWarningPrefab = null;
			mBlockToSwap = null;
		}
		
		mSwapCountUp = 0.0f;
		
		if(mActiveBonusPrefab != null)
		{
			DestroyObject(mActiveBonusPrefab);
			mActiveBonusPrefab = null;
			mBonusBlockBoardRef = null;
		}
		
		mBonusCountUp = 0.0f;
		
		if(mActiveFlagPrefab != null)
		{
			DestroyObject(mActiveFlagPrefab);
			mActiveFlagPrefab = null;
			mFlagBlockBoardRef = null;
		}
		mFlagActive = false;
		
		if(mActiveRefuelPrefab != null)
		{
			DestroyObject(mActiveRefuelPrefab);
			mActiveRefuelPrefab = null;
			mRefuelBlockBoardRef = null;
		}
		
		mRefuelCountUp = 0.0f;
		
		if(mActiveBonusPrefabFx != null)
		{
			DestroyObject(mActiveBonusPrefabFx);
			mActiveBonusPrefabFx = null;
		}
		
		if(mActiveFlagPrefabFx != null)
		{
			DestroyObject(mActiveFlagPrefabFx);
			mActiveFlagPrefabFx = null;
		}
		
		if(mActiveRefuelPrefabFx != null)
		{
			DestroyObject(mActiveRefuelPrefabFx);
			mActiveRefuelPrefabFx = null;
		}
		
		
		Car.Crashed = false;
		
		CountDown = kCountDownReset;
		
		//Start Objct that swopes
		ShowGameObject(InGameUI, true, true);
		ShowGameObject(CountDownObj, false);
		ShowGameObject(FlagObj, true);
		ShowGameObject(CheckPointObj, false);
		ShowGameObject(LevelUpObj, false);
		ShowGameObject(CrashedObj, false);
		ShowGameObject(OutOfFuelObj, false);
		ShowGameObject(GameMusic, true);
		ShowGameObject(ResetObj, false);
		
		try
		{
			UI_Label StatusL = GameObject.FindGameObjectWithTag("LABEL_SCORE").GetComponent<UI_Label>();
			if(StatusL)
			{
				StatusL.Text = "000000";
			}	
		}
		catch(System.Exception)
		{
		}
		
        
		//OK
		Paused = false;
		ExecuteOnce = false;
		
		UnPauseSFX();
	}
	
	/// <summary>
	/// Rebuilds a fresh board after a paid repair but keeps the run's score, fuel, flag progress
	/// and totals. It clears the repair purchase flag and counts the repair before anything else.
	/// </summary>
	public void ContinueGameAfterRepair()
	{
		pPurchaseManager.m_bRepair = false;
		pGCManager.TotalRepairs++;
		pGCManager.SaveData();
		
		ApplyPurchases();
		//Clear out any  slowdown objects
		GameObject SlowdownTimer = GameObject.FindGameObjectWithTag("SlowdownTimer");
		if(SlowdownTimer)
		{
			SlowdownCar = false;
			Destroy(SlowdownTimer);
		}
		
		SubmitScoresOnce = false;
		// The fuel read before InitCar is written back after it, so the car continues with the
		// fuel it had.
		float UsedPetrol = Car.Fuel;
		RandomizeGrid();

		if(CameraLogic != null)
		{
		}
		
		CreateGrid();
		InitCar(true);
		
		
		Car.Fuel = UsedPetrol;
		mScoreMultiplier = 1;
		mLevelEndReady = false;
		mLevelEndPending = false;
		mLevelEndBlock = null;
		mBlockCountPerGo = 0;
		mIndexHistory.Clear();
		Car.RefreshAITrack();	
		
		mGamePlaying = false;
		mForceSwap = true;
		
		SpeedCtrlObj.Reset();
		
		if(mActiveWarningPrefab != null)
		{
			DestroyObject(mActiveWarningPrefab);
			mActiveWarningPrefab = null;
			mBlockToSwap = null;
		}
		
		mSwapCountUp = 0.0f;
		
		if(mActiveBonusPrefab != null)
		{
			DestroyObject(mActiveBonusPrefab);
			mActiveBonusPrefab = null;
			mBonusBlockBoardRef = null;
		}
		
		mBonusCountUp = 0.0f;
		
		if(mActiveFlagPrefab != null)
		{
			DestroyObject(mActiveFlagPrefab);
			mActiveFlagPrefab = null;
			mFlagBlockBoardRef = null;
		}
		mFlagActive = false;
		
		if(mActiveRefuelPrefab != null)
		{
			DestroyObject(mActiveRefuelPrefab);
			mActiveRefuelPrefab = null;
			mRefuelBlockBoardRef = null;
		}
		
		mRefuelCountUp = 0.0f;
		
		if(mActiveBonusPrefabFx != null)
		{
			DestroyObject(mActiveBonusPrefabFx);
			mActiveBonusPrefabFx = null;
		}
		
		if(mActiveFlagPrefabFx != null)
		{
			DestroyObject(mActiveFlagPrefabFx);
			mActiveFlagPrefabFx = null;
		}
		
		if(mActiveRefuelPrefabFx != null)
		{
			DestroyObject(mActiveRefuelPrefabFx);
			mActiveRefuelPrefabFx = null;
		}
		
		
		Car.Crashed = false;
		
		CountDown = kCountDownReset;
		
		//Start Objct that swopes
		ShowGameObject(InGameUI, true, true);
		ShowGameObject(CountDownObj, false);
		ShowGameObject(FlagObj, true);
		ShowGameObject(CheckPointObj, false);
		ShowGameObject(LevelUpObj, false);
		ShowGameObject(CrashedObj, false);
		ShowGameObject(OutOfFuelObj, false);
		ShowGameObject(GameMusic, true);
		ShowGameObject(ResetObj, false);
        
		//OK
		Paused = false;
		ExecuteOnce = false;
		
		UnPauseSFX();
	}
	
	/// <summary>
	/// Resumes after a paid refuel without rebuilding the board or moving the car, because
	/// InitCar(false) only resets the speed control. Fuel is set to full and user input is allowed
	/// again at once, before the countdown restarts.
	/// </summary>
	public void ContinueGameAfterRefuel()
	{
		pPurchaseManager.m_bFuelContinue = false;
		pGCManager.TotalRefuels++;
		pGCManager.SaveData();
		SubmitScoresOnce = false;
		ApplyPurchases();
		
		if(CameraLogic != null)
		{
		}
		
		InitCar(false);
		
		mScoreMultiplier = 1;
		mBlockCountPerGo = 0;
		mGamePlaying = false;
		mForceSwap = true;
		
		SpeedCtrlObj.Reset();
		
		Car.Fuel = 100.0f;
		Car.mUIFuel = 100.0f;
		
		Car.OutOfFuel = false;
		mUserPlaying = true;
		Car.Reset(false);//Dont reset the pickups etc..
		
		if(mActiveWarningPrefab != null)
		{
			DestroyObject(mActiveWarningPrefab);
			mActiveWarningPrefab = null;
			mBlockToSwap = null;
		}
		
		mSwapCountUp = 0.0f;
		
		if(mActiveBonusPrefab != null)
		{
			DestroyObject(mActiveBonusPrefab);
			mActiveBonusPrefab = null;
			mBonusBlockBoardRef = null;
		}
		
		mBonusCountUp = 0.0f;
		
		if(mActiveFlagPrefab != null)
		{
			DestroyObject(mActiveFlagPrefab);
			mActiveFlagPrefab = null;
			mFlagBlockBoardRef = null;
		}
		mFlagActive = false;
		
		if(mActiveRefuelPrefab != null)
		{
			DestroyObject(mActiveRefuelPrefab);
			mActiveRefuelPrefab = null;
			mRefuelBlockBoardRef = null;
		}
		
		mRefuelCountUp = 0.0f;
		
		if(mActiveBonusPrefabFx != null)
		{
			DestroyObject(mActiveBonusPrefabFx);
			mActiveBonusPrefabFx = null;
		}
		
		if(mActiveFlagPrefabFx != null)
		{
			DestroyObject(mActiveFlagPrefabFx);
			mActiveFlagPrefabFx = null;
		}
		
		if(mActiveRefuelPrefabFx != null)
		{
			DestroyObject(mActiveRefuelPrefabFx);
			mActiveRefuelPrefabFx = null;
		}
		

		CountDown = kCountDownReset;
		ShowGameObject(InGameUI, true, true);
		ShowGameObject(CountDownObj, false);
		ShowGameObject(FlagObj, true);
		ShowGameObject(CheckPointObj, false);
		ShowGameObject(LevelUpObj, false);
		ShowGameObject(CrashedObj, false);
		ShowGameObject(OutOfFuelObj, false);
		ShowGameObject(GameMusic, true);
		ShowGameObject(ResetObj, false);
        
		//OK
		Paused = false;
		ExecuteOnce = false;
		
		UnPauseSFX();	
		
	}
	

	
	/// <summary>
	/// Sets the state on the object and on every descendant. Children that have their own children
	/// are handled recursively, then each child is set directly.
	/// </summary>
	public static void SetActiveRecurse(GameObject ToggleGameObject, bool state)
	{
		ToggleGameObject.SetActive(state);
		
		foreach(Transform child in ToggleGameObject.transform)
		{
			if(child.transform.childCount > 0)
			{
				SetActiveRecurse(child.gameObject, state);
			}
			
			child.gameObject.SetActive(state);
			
		}
		
	}
	
	/// <summary>
	/// Does nothing for null. Without force it skips objects whose own active flag already matches,
	/// even if their descendants differ.
	/// </summary>
	public static void ShowGameObject(GameObject obj, bool state)
	{
		ShowGameObject(obj, state, false);
	}
	
	public static void ShowGameObject(GameObject obj, bool state, bool force)
	{
		if(obj != null)
		{
			if(force || obj.activeSelf != state)
			{
				SetActiveRecurse(obj, state);
			}
		}
	}
	
	/// <summary>
	/// Ends a level when UpdateLogic sees the car halted while driving. It stops the car, so the
	/// call happens once. The tutorial awards 100 currency the first time and shows the win screen.
	/// Otherwise the next level is saved, with a finished level 49 (which makes 50, a multiple of
	/// 50) completing the stage and triggering DoWin.
	/// </summary>
	void LevelUp()
	{
		ShowGameObject(CheckPointObj, false);		
		
		ShowGameObject(LevelUpObj, true);
		Car.Drive = false;
		
		mGamePlaying = false;
		mUserPlaying = false;
		
		//Increase level count
		
		if(Application.loadedLevelName != "Tutorial")
		{
			mCurrentLevel++;
			
			if(pGCManager.CurrentLevel > 5 && pGCManager.CurrentLevel % 10 == 0)
			{
			}
		}
		else
		{
			if(!pGCManager.mTutorialDone)
			{
				pGCManager.mTutorialDone = true;
				pGCManager.SoftCurrency += 100;	
			}
			
			pGCManager.SaveData();
			
			ShowGameObject(GameMusic, false);
			ShowGameObject(WinScreen, true);
			
			return;
			
		}
		
		
		//Clear out any  slowdown objects
		GameObject SlowdownTimer = GameObject.FindGameObjectWithTag("SlowdownTimer");
		if(SlowdownTimer)
		{
			SlowdownCar = false;
			Destroy(SlowdownTimer);
		}
		
		// The finish block is handed on as the next initial swap target and the reference is
		// cleared.
		mInitialSwap = mLevelEndBlock;
		mLevelEndBlock = null;
		
		mFlagBlockCount = 0;
		mFlagCount = 0;
		
		//Dont like this at all!
		bool bDoImmediateLevelUp = false;
		
		// mCurrentLevel has already been incremented, so finishing index 49 gives 50, which
		// completes the stage.
		if((mCurrentLevel % MaxLevelsPerStage == 0))
		{
			//Stage completed
			bDoImmediateLevelUp = true;
				
			pGCManager.CurrentStage = mCurrentStage;
			pGCManager.CurrentLevel = 0;
			pGCManager.CurrentScore = mScore;
			pGCManager.MapLevel = 0;
			pGCManager.SoftCurrency += 2000;
			pGCManager.GameCompleted = true;
		}
		else
		{
			//Standrad level
			pGCManager.CurrentStage = mCurrentStage;
			pGCManager.CurrentLevel = mCurrentLevel;
			pGCManager.CurrentScore = mScore;
			// MapLevel records the level just finished: finishing index 6 stores level 7 and map
			// level 6.
			pGCManager.MapLevel = (mCurrentLevel - 1);
		}
		
		// Stats are recorded before the save so the saved totals include this level.
		DoStats();
		pGCManager.SaveData();
		
		if(bDoImmediateLevelUp)
		{
			bDoImmediateLevelUp = true;
			pGCManager.DoWin();
		}
		else
		{
			ShowGameObject(GameMusic, false);
			ShowGameObject(WinScreen, true);
		}
	}
	
	/// <summary>
	/// Takes a snapshot of every enabled, playing AudioSource and pauses those whose name does not
	/// contain "Music". The snapshot is kept so UnPauseSFX can restart the same sources.
	/// </summary>
	public void PauseSFX()
	{
		UnityEngine.Object[] ResultArray = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
		
		this.mAudioSourceComponents = new List<AudioSource>();
		
		foreach(UnityEngine.Object obj in ResultArray)
		{	
			AudioSource temp = obj as AudioSource;
			
			if(temp != null &&  temp.enabled == true && temp.isPlaying)
			{
				mAudioSourceComponents.Add(temp);
			}
		}
		
		foreach(AudioSource sfx in mAudioSourceComponents)
		{
			if(sfx.name.Contains("Music"))
			{
				continue;
			}
			
			sfx.Pause();
		}
	}
	
	/// <summary>
	/// Plays each remembered non-music source that still exists, then empties the list so the next
	/// pause takes a fresh snapshot.
	/// </summary>
	public void UnPauseSFX()
	{
		foreach(AudioSource sfx in mAudioSourceComponents)
		{
			if(sfx != null)
			{
				if(sfx.name.Contains("Music"))
				{
					continue;
				}
			
				sfx.Play();
			}
		}
		
		mAudioSourceComponents.Clear();
	}
	
	/// <summary>
	/// A time scale of 0 also makes Time.deltaTime 0, which freezes every timer here. Sound is
	/// paused or resumed only on the frame Paused changes.
	/// </summary>
	void UpdateTime()
	{
		Time.timeScale = Paused ? 0 : 1;
		
		if(Paused != LastPaused)
		{
			if(Paused)
			{
				//Do Pause screen
				PauseSFX();
			}
			else
			{
				UnPauseSFX();
			}
		}
		
		LastPaused = Paused;
	}
	
	/// <summary>
	/// Adds the finished run to the saved totals and averages. TimesPlayed is incremented before
	/// the divisions, so they never divide by zero. A new best score is stored and posted through
	/// the component found by the "Steam" tag. Tutorial runs are not recorded.
	/// </summary>
	void DoStats()
	{
		if(Application.loadedLevelName == "Tutorial")
		{
			return;	
		}
		
		Time_GameEnded = Time.time;
		SubmitScoresOnce = true;
		
		pGCManager.TotalScore += this.mScore;
		pGCManager.TimePlayed += Time_GameEnded - Time_GameStarted;
		pGCManager.TimesPlayed++;
		pGCManager.MilesTraveledInTotal += this.mBlockCountPerGo;
		pGCManager.AvgMilesTraveledInGame = pGCManager.MilesTraveledInTotal / pGCManager.TimesPlayed;
		pGCManager.AvgTimePerLevel = pGCManager.TimePlayed / pGCManager.TimesPlayed;
		pGCManager.AvgScorePerLevel = pGCManager.TotalScore /  pGCManager.TimesPlayed;
		if(this.mScore > pGCManager.BestScore)
		{
			pGCManager.BestScore = this.mScore;
			SteamPower SP = GameObject.FindGameObjectWithTag("Steam").GetComponent<SteamPower>();
			SP.PostScore(this.mScore);
		}	
		
		//Save data
		pGCManager.SaveData();
		
		pGCManager.DebugStats();
	}
	
	/// <summary>
	/// Records stats at most once per run, by sharing SubmitScoresOnce with DoStats.
	/// </summary>
	public void UpdateScoreToSocialMedia()
	{
		// A run whose stats were already recorded at its crash or finish is not counted again.
		if(pGCManager && !SubmitScoresOnce)
		{
			SubmitScoresOnce = true;
			ContTime = Time.time;
			DoStats();
		}
		else
		{
		}
	}
	
	
	/// <summary>
	/// Advances the start countdown. From 5 down to 4 it shows READY and allows user input. From 4
	/// down to 1 it shows the whole seconds 3, 2, 1. On the first call where the value lands
	/// between 0 and 1, it hides the countdown and sets the car driving.
	/// </summary>
	void DoCountdown(ref string statusText)
	{
		CountDown = (CountDown > 0.0f)? CountDown - Time.deltaTime : 0.0f;
		
		if(CountDown > 4.0f)
		{
			statusText = "READY";
			ShowGameObject(CountDownObj, true);
			ShowGameObject(FlagObj, false);
			
			//Allow for the user driven car - only at this stage..
			mUserPlaying = true;
		}
		else if(CountDown >= 1.0f)
		{
			//Tick it off...
			statusText = ((int)CountDown).ToString();
		}
		else if((Car != null) && (CountDown > 0.0f) && (!Car.Drive))
		{
			ShowGameObject(CountDownObj, false);
			ShowGameObject(FlagObj, true);
			
			Car.Drive = true;
			
			mGamePlaying = true;
		}
	}
	
	/// <summary>
	/// Each frame: finishes the level if the car has halted while driving, runs the countdown while
	/// it is at least 1, handles a crash or empty tank once, and otherwise updates the multiplier
	/// timer, UI, speed, flag progress and currency.
	/// </summary>
	void UpdateLogic()
	{
		string statusText = string.Empty;
		
		bool crashed = Car != null && Car.Crashed;
		bool outOfFuel = Car != null && Car.OutOfFuel;
		bool haltCar = Car != null && Car.HaltCar; //Car has hit the finish line
		bool bIsHalted = Car != null &&  Car.IsHalted;
		bool playable = !(crashed || outOfFuel || bIsHalted);
		
		// LevelUp stops the car, so this does not fire again on the next frame.
		if(bIsHalted && Car.Drive)
		{
			//Level Completed AE
			PauseSFX();
			LevelUp();
		}
		
		if(CountDown >= 1.0f)
		{
			if(CurrencyLabel)
			{
				if(Application.loadedLevelName == "Tutorial")
				{
					CurrencyLabel.Text = "DEMO";
				}
				else
				{
					CurrencyLabel.Text = pGCManager.SoftCurrency.ToString();
				}
				
				
			}			
			
			DoCountdown(ref statusText);
			
			if(LevelUIObj != null && !Paused)
			{
				LevelUIObj.Index = mCurrentLevel;
				LevelUIObj.GetComponentInChildren<UI_Label>().Text = (mCurrentLevel + 1).ToString();
			}		
			
			UpdateUI(statusText);
			UpdateCarSpeed();
			
			// Returning here keeps flag progress, the multiplier timer and currency frozen during
			// the countdown.
			return;
		}
		
		// The in-game UI is hidden whenever the car cannot play.
		ShowGameObject(InGameUI, playable);
		
		// A halted car also reaches this block, but its stats come from LevelUp; DoStats below
		// runs only for a crash or an empty tank.
		if(!playable && !ExecuteOnce)
		{
			ExecuteOnce = true;
			
			Time_GameEnded = Time.time;
			
			//Player crashed or ran out of fuel dont let the game go beyond 
			statusText = "CRASHED/OUTOFFUEL!";
			Car.Drive = false;
			
			mGamePlaying = false;
			mUserPlaying = false;
			
			if(Time.time < ContTime)
			{
				return;	
			}
			
			ContTime = 0.0f;
			
			if(crashed)
			{
				pGCManager.TotalCrashes++;
				pGCManager.SaveData();
				if(Application.loadedLevelName != "Tutorial")
				{
					// A crash clears every purchase, while an empty tank clears only the
					// fuel-continue purchase.
					pPurchaseManager.ClearAllPurchases();
					ClearPurchaseLights();
				}
				//stop sounds
				PauseSFX();
				
				ShowGameObject(GameMusic, false);
				ShowGameObject(CrashedObj, true);
			}
			else if(outOfFuel)
			{
				pGCManager.TotalOutOfFuel++;
				pGCManager.SaveData();
				if(Application.loadedLevelName != "Tutorial")
				{
					pPurchaseManager.m_bFuelContinue = false;
					ClearPurchaseLights();
				}
				
				//stop sounds
				PauseSFX();
				
				//Turn off alarm
				SetActiveRecurse(Car.FuelAlarmObj.gameObject, false);
				ShowGameObject(GameMusic, false);
				ShowGameObject(OutOfFuelObj, true);
			}
			if(crashed || outOfFuel)
			{
				DoStats();
				
				
			}
			
			ShowGameObject(PausedObj, false);
			ShowGameObject(CheckPointObj, false);
			ShowGameObject(LevelUpObj, false);
			
			statusText = "CRASHED/OUTOFFUEL!";
			Car.Drive = false;
			
			mGamePlaying = false;
			mUserPlaying = false;
			
			return;			
		}
		
		//Reset to 1 field.
		mMultiplierCountUp += Time.deltaTime;
		
		if(mMultiplierCountUp > MultiplierLife)
		{
			mMultiplierCountUp = 0.0f;
			mScoreMultiplier = 1;
			
			if(mActiveBonusPrefabFx != null)
			{
				DestroyObject(mActiveBonusPrefabFx);
				mActiveBonusPrefabFx = null;
			}
		}
		
		if(Multiplier != null)
		{
			if(mScoreMultiplier > 1)
			{
				Multiplier.Text = string.Format("x{0}", mScoreMultiplier);
			}
			else
			{
				Multiplier.Text = string.Empty;
			}
		}
		
		UpdateUI(statusText);
		UpdateCarSpeed();
		
		int CurrentLevelIndex = 0;
		if(Application.loadedLevelName != "Tutorial")
		{
			CurrentLevelIndex = (mCurrentStage - 1) * MaxLevelsPerStage + mCurrentLevel;
		}
		
		GameLevels levelData = mLevels[CurrentLevelIndex];
		
		// Fraction of the level's flags taken: 2 of 3 gives 0.667.
		float flagProgress = (float)mFlagCount / (float)levelData.NumFlags;
		mLevelEndReady = flagProgress >= 1.0f;
	
		if( (LevelUIObj != null) && (LevelUIObj.enabled == true) )
		{
			LevelUIObj.Index = mCurrentLevel;
			LevelUIObj.GetComponentInChildren<UI_Label>().Text = (mCurrentLevel + 1).ToString();
		}
		
		if(Progress != null)
		{
			float angle = Mathf.Min(flagProgress * kProgressMaxRotation, kProgressMaxRotation);
			Progress.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
		
		if(DbgSpeed != null)
		{
			DbgSpeed.Text = string.Format("Speed={0}", Car.Speed);
		}
		
		if(DbgLevel != null)
		{
			DbgLevel.Text = string.Format("L{0} SS{1} ES{2} F{3}/{4} FBC{5}/{6}",
				mCurrentLevel + 1, levelData.StartSpeed, levelData.EndSpeed, 
				mFlagCount, levelData.NumFlags, mFlagBlockCount, levelData.BlocksPerFlag1);
		}
		
		if(Application.loadedLevelName != "Tutorial")
		{
			// Granting currency is done here, once per frame at most, however many blocks were
			// counted.
			if(pGCManager.BlocksForBonus >= (CurrencyModifier * 0.5f) )
			{
				pGCManager.BlocksForBonus = 0;
				pGCManager.SoftCurrency++;
			}
		
			if(CurrencyLabel)
			{
				CurrencyLabel.Text = pGCManager.SoftCurrency.ToString();
			}
		}
	}
	
	/// <summary>
	/// Writes the status text and the six-digit score and odometer, such as "000042".
	/// </summary>
	void UpdateUI(string statusText)
	{
		if(Status != null)
		{
			Status.Text = statusText;
		}
		
		if(Score != null)
		{
			Score.Text = string.Format("{0:d6}", mScore);
		}
		
		if(Odo != null)
		{
			Odo.Text = string.Format("{0:d6}", mTotalBlockCount);
		}
	}

	float levelSpeed = 0.0f;
	/// <summary>
	/// Car speed at the moment a slowdown was taken. After the slowdown ends, UpdateCarSpeed holds
	/// the car at this speed until it is within 6 of it, then clears it.
	/// </summary>
	public float levelSpeedPreSlowdown = 0.0f;
	float AccelVal = 0.0f;
	/// <summary>
	/// Sets the car's speed for this frame. The level speed rises from StartSpeed towards EndSpeed
	/// in equal steps per flag, filled in by the blocks driven since the last flag. The user's
	/// control can raise it, and a slowdown overrides both. The car then moves a fixed amount per
	/// frame towards the chosen target. While the car is stopped and not halted, every value is
	/// zeroed.
	/// </summary>
	void UpdateCarSpeed()
	{
		if(!Car.Drive && !Car.IsHalted)
		{
			levelSpeed = 0.0f;
			
			AccelVal = 0.0f;
			SpeedCtrlObj.MinCarSpeed = 0.0f;
			SpeedCtrlObj.UserValue = false;
			SpeedCtrlObj.CurrentCarSpeed = 0.0f;
			SpeedCtrlObj.vU = Vector3.zero;
			levelSpeedPreSlowdown = 0.0f;
			
			return;	
		}
		
		if(mCurrentLevel > MaxLevelsPerStage)
		{
			mCurrentLevel = MaxLevelsPerStage;
		}
		
		if(mCurrentStage > MaxStages)
		{
			mCurrentStage = MaxStages;	
		}
		
		int CurrentLevelIndex = 0;
		if(Application.loadedLevelName != "Tutorial")
		{
			CurrentLevelIndex = (mCurrentStage - 1) * MaxLevelsPerStage + mCurrentLevel;
		}
		
		GameLevels levelData = mLevels[CurrentLevelIndex];
		
		// In the tutorial, before the first flag the end speed equals the start speed so the speed
		// stays flat; only this frame's copy of the level row changes.
		if(Application.loadedLevelName == "Tutorial")
		{
			if(Flag1)
			{
				levelData.EndSpeed = levelData.EndSpeed;
				levelData.StartSpeed = levelData.StartSpeed;
				levelData.NumFlags = 1;
			}
			else
			{
				levelData.EndSpeed = levelData.StartSpeed;
				levelData.StartSpeed = levelData.StartSpeed;
				levelData.NumFlags = 1;
			}
			
		}
		//Force for the final tut level..
		if(Application.loadedLevelName == "Level_FB")
		{
			// This level always uses one flag, and Flag1 is cleared every frame.
			levelData.EndSpeed = levelData.EndSpeed;
			levelData.StartSpeed = levelData.StartSpeed;
			levelData.NumFlags = 1;

			Flag1 = false;
		}
		
		float calcSpeed = 0.0f;
		// Integer division: start 30, end 60 and 3 flags give a step of 10, but 30 to 50 over 3
		// flags gives 6, not 6.67.
		float flagSpeedStep = (levelData.EndSpeed - levelData.StartSpeed) / levelData.NumFlags;
		
		// Blocks driven since the last flag was taken.
		int blockCountPerCheckPoint = mBlockCountPerGo - mBlockCountPerCheckPoint;
		
		int FlagBlocks = mFlagCount;

		if(mTakenFlag)
		{
			mBlockCountPerCheckPoint = mBlockCountPerGo;
		}
		

		//Limit the amount of checkpoint crosings to be 
		if(mFlagCount > 2)
		{
			// BlocksPerFlagArray has three entries, so the index is held at 2 for any further
			// flags.
			FlagBlocks = 2;
		}

		int BlocksPerFlag = levelData.BlocksPerFlagArray[FlagBlocks];
		
		SpeedCtrlObj.MinCarSpeed = levelData.StartSpeed;
		
		if(mFlagCount >= levelData.NumFlags)
		{
			levelSpeed = levelData.EndSpeed;
		}
		else
		{
			// Fraction of this flag's block target already driven, held between 0 and 1.
			float blockSpeedStep = Mathf.Clamp((float)blockCountPerCheckPoint / (float)BlocksPerFlag, 0.0f, 1.0f);
			float interpolatedSpeed = flagSpeedStep * blockSpeedStep;
			
			// With start 30, step 10, one flag taken and 5 of 10 blocks driven: 30 + 5 + 10 = 45.
			levelSpeed = levelData.StartSpeed + interpolatedSpeed + (mFlagCount * flagSpeedStep);
			SpeedCtrlObj.MinCarSpeed = levelSpeed;
		}
		
		float userSpeed = 0.0f;
		if(SpeedCtrlObj != null && SpeedCtrlObj.UserValue)
		{
			// The user range is not offset by the start speed: a control at half on 90 and 30
			// gives 0.5 * 60 * 0.95 = 28.5, which is then compared with the level speed directly.
			userSpeed = SpeedCtrlObj.NormalizedValue * (MaxCarSpeed - levelData.StartSpeed);
			
			//Also a 5% deduction for a subsequent touch
			userSpeed *= 0.95f;
		}
		
		// The higher of level and user speed wins, and UserValue records whether the user's value
		// was used.
		if(levelSpeed >= userSpeed)
		{
			calcSpeed = levelSpeed;
			SpeedCtrlObj.UserValue = false;
		}
		else
		{
			calcSpeed = userSpeed;
			SpeedCtrlObj.UserValue = true;

			if(userSpeed < levelSpeed)
			{
				calcSpeed = levelSpeed;
				SpeedCtrlObj.UserValue = false;
			}
		}
		
		//Do SlowDown obj
		if(SlowdownCar)
		{
			// The slowdown target is floored at MinCarSpeed. A car at 60 taking a 0.5 slowdown
			// aims for 30.
			calcSpeed = Mathf.Max(MinCarSpeed, SpeedCtrlObj.SlowDownTarget);
			SpeedCtrlObj.MinCarSpeed = SpeedCtrlObj.SlowDownTarget;
			SpeedCtrlObj.UserValue = false;
			
			
			float computeDiff = Mathf.Abs(Car.Speed - SpeedCtrlObj.SlowDownTarget);
			
			// The user may override once the car is within 6 of the target or the target is below
			// the level speed.
			if(computeDiff < 6.0f || SpeedCtrlObj.SlowDownTarget < levelSpeed)
			{
				SpeedCtrlObj.UserCanOverride = true;	
			}
		}
		
		// After a slowdown, the car is driven back to its earlier speed if that exceeds the level
		// speed.
		if(!SlowdownCar && levelSpeedPreSlowdown != 0.0f && levelSpeedPreSlowdown > levelSpeed)
		{
			calcSpeed = levelSpeedPreSlowdown;
			
			//dont allow for us to use break?
			SpeedCtrlObj.UserValue = false;
			
			if(Mathf.Abs(Car.Speed - levelSpeedPreSlowdown) < 6.0f)
			{
				levelSpeedPreSlowdown = 0.0f;
			}
		}
		
		float computeDifference = Mathf.Abs(Car.Speed - calcSpeed);
		
		// The step is per frame, not scaled by time: 5 * 0.45 = 2.25 up per frame with the default
		// acceleration.
		if(Car.Speed < calcSpeed)
		{
			float accellyFactor = 5.0f * CarfAccel;
			Car.Speed += accellyFactor;
		}
		else
		{
			float deccellyFactor = 5.0f * CarfDecel;
			Car.Speed -= deccellyFactor;
		}
		
		// The gap is measured before the step. From 40 towards 45: 42.25, then 44.5 (the gap of
		// 2.75 is not below 2.75), then a gap of 0.5 overshoots to 46.75 and is snapped to 45.
		if(computeDifference < 2.75f)
		{
			Car.Speed = calcSpeed;
		}
		
		
		SpeedCtrlObj.CurrentCarSpeed = Car.Speed;
	}
	
	/// <summary>
	/// Replaces one block in two phases. After the warning time it picks a target cell and places
	/// the warning marker there, returning for that frame. After SwapFrequency it replaces the
	/// target, unless the car is on it, in which case the marker stays and the swap is retried each
	/// frame. Any exception is logged and the frame is skipped.
	/// </summary>
	void UpdateSwapper()
	{
		try
		{
			if(!mGamePlaying)
			{
				return;
			}
			
			mSwapCountUp += Time.deltaTime;
			float warningTime = SwapFrequency - SwapWarning;
			
			if(mForceSwap || mSwapCountUp > warningTime)
			{
				if(mActiveWarningPrefab == null && WarningPrefab != null)
				{
					// The block the car started on, or last level's finish block, is used first.
					if(mInitialSwap != null)
					{
						mBlockToSwap = mInitialSwap;
						mBlockToSwapBoardRef = GetBlockBoardReference(mBlockToSwap);
						mInitialSwap = null;
					}
					
					if(mBlockToSwap == null)
					{
						do
						{
							// Once every flag is taken, the finish line goes on a non-edge cell,
							// hazards allowed.
							if(mLevelEndReady && mLevelEndBlock == null)
							{
								mBlockToSwap = GetRandomBlock(false, true);
								mLevelEndPending = true;
							}
							else if(mIndexHistory.Count < kHistoryLength)
							{
								mBlockToSwap = GetRandomBlock(true, true);
							}
							else
							{
								// With a full history the target is a cell the car has recently
								// left.
								int index = mIndexHistory[UnityEngine.Random.Range(0, mIndexHistory.Count)];
								mBlockToSwap = GetBlock(index);
							}
							
							mBlockToSwapBoardRef = GetBlockBoardReference(mBlockToSwap);
						}
						// Rejects the car's cell, cells holding the flag, bonus or refuel, and the
						// finish block; a cell is drawn again until none of these match.
						while(CurrentCarBoardReference() == mBlockToSwapBoardRef
							|| mFlagBlockBoardRef == mBlockToSwapBoardRef
							|| mBonusBlockBoardRef == mBlockToSwapBoardRef
							|| mRefuelBlockBoardRef == mBlockToSwapBoardRef 
							|| mBlockToSwap == mLevelEndBlock);
					}
					
					mActiveWarningPrefab = (GameObject)Instantiate(WarningPrefab, mBlockToSwap.transform.position, new Quaternion());
					mActiveWarningPrefab.transform.parent = BoardOthers.transform;
					mActiveWarningPrefab.name = mActiveWarningPrefab.name.Replace("(Clone)", string.Empty);
					return;
				}
			}
			
			if(mForceSwap || mSwapCountUp > SwapFrequency)
			{
				//Already Outside... Carry On
				if(CurrentCarBoardReference() == mBlockToSwapBoardRef)
				{
				}
				else
				{
					// Swap time has passed and the car is off the target cell.
					Destroy(mActiveWarningPrefab);
					mActiveWarningPrefab = null;
					
					if(mLevelEndPending)
					{
						mLevelEndBlock = ReplaceBlock(mBlockToSwap, ReplaceType.kReplaceFinish);
						
						ShowGameObject(CheckPointObj, true);
					}
					else
					{
						// The replacement is a random normal prefab of a different kind.
						ReplaceBlock(mBlockToSwap, ReplaceType.kReplaceRandom);
					}
					
					mBlockToSwap = null;
					mSwapCountUp = 0.0f;
					mForceSwap = false;
					mLevelEndPending = false;
				}
			}
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	/// <summary>
	/// Called when the car takes the bonus; the next UpdatePickups consumes it.
	/// </summary>
	public void TakenPickup()
	{
		mTakenPickup = true;
	}
	
	/// <summary>
	/// Spawns a random bonus after BonusFrequency seconds on a cell that is not a hazard, not the
	/// car's and not claimed by the swap, refuel or flag. It removes the bonus when taken or when
	/// BonusTimeout passes, and resets the timer, so the next one comes BonusFrequency seconds
	/// later.
	/// </summary>
	void UpdatePickups()
	{
		if(!mGamePlaying || BonusPrefabs.Length == 0) 
		{
			return;
		}

		mBonusCountUp += Time.deltaTime;
		bool destroyPrefab = false;
		
		if(mBonusCountUp > BonusFrequency && mBonusBlockBoardRef == null)
		{
			GameObject block = null;
			do
			{
				block = GetRandomBlock(true, false);
				mBonusBlockBoardRef = GetBlockBoardReference(block);
			}
			while(CurrentCarBoardReference() == mBonusBlockBoardRef 
				|| mBlockToSwapBoardRef == mBonusBlockBoardRef
				|| mRefuelBlockBoardRef == mBonusBlockBoardRef
				|| mFlagBlockBoardRef == mBonusBlockBoardRef);
			
			GameObject prefab = BonusPrefabs[UnityEngine.Random.Range(0, BonusPrefabs.Length)];			
			mActiveBonusPrefab = (GameObject)Instantiate(prefab, block.transform.position, new Quaternion());
			mActiveBonusPrefab.transform.parent = BoardOthers.transform;
			mActiveBonusPrefab.name = mActiveBonusPrefab.name.Replace("(Clone)", string.Empty);
		}
		else if(mActiveBonusPrefab != null && mBonusCountUp > BonusTimeout)
		{
			destroyPrefab = true;
		}
		
		if(mActiveBonusPrefab != null && mTakenPickup)
		{
			mTakenPickup = false;
			
			destroyPrefab = true;			
			
			//Increase bonus count
			pGCManager.BonusCount++;
			
			BonusTag bonusTag = mActiveBonusPrefab.GetComponent<BonusTag>();
			if(bonusTag != null)
			{
				if(bonusTag.ScoreMultipler > 1)
				{
					// Multiplies onto the current multiplier within the cap: x2 taken at x2 gives
					// x4.
					mScoreMultiplier = Math.Min(bonusTag.ScoreMultipler * mScoreMultiplier, kMaxMultiplier);
					mMultiplierCountUp = 0.0f;
				}
				
				if(mActiveBonusPrefabFx != null)
				{
					DestroyObject(mActiveBonusPrefabFx);
				}
				
	            GameObject fx = bonusTag.AssociatedFX;
				if(fx != null)
				{
					// The effect is placed on whatever block now sits in the pickup's cell.
					GameObject block = GetBlockFromBoardReference(mBonusBlockBoardRef);
					GameObject newFx = (GameObject)Instantiate(fx, block.transform.position, new Quaternion());
					newFx.transform.parent = BoardOthers.transform;
					newFx.name = newFx.name.Replace("(Clone)", string.Empty);
					mActiveBonusPrefabFx = newFx;
				}
			}
		}
		
		if(destroyPrefab)
		{
			DestroyObject(mActiveBonusPrefab);
			mActiveBonusPrefab = null;
			mBonusBlockBoardRef = null;
			mBonusCountUp = 0.0f;
		}
	}
	
	/// <summary>
	/// Called when the car takes the flag; the next UpdateFlags consumes it.
	/// </summary>
	public void TakenFlag()
	{
		mTakenFlag = true;
	}
	
	/// <summary>
	/// Spawns the next flag once enough blocks have been driven since the last one. The flag goes
	/// on a non-edge, non-hazard, unclaimed cell, and that cell's block is replaced with the
	/// checkpoint block. Taking the flag counts it, sets the multiplier, restarts the block counter
	/// and queues the checkpoint block as the next swap target.
	/// </summary>
	void UpdateFlags()
	{
		if(!mGamePlaying || FlagPrefab == null) 
		{
			return;
		}
		
		bool destroyPrefab = false;
		
		int CurrentLevelIndex = 0;
		if(Application.loadedLevelName != "Tutorial")
		{
			CurrentLevelIndex = (mCurrentStage - 1) * MaxLevelsPerStage + mCurrentLevel;
		}
		
		GameLevels level = mLevels[CurrentLevelIndex];
		
		int blockCountToPass = 0;
		
		switch(mFlagCount)
		{
		case 0:
			blockCountToPass = level.BlocksPerFlag1;
			break;
			
		case 1:
			blockCountToPass = level.BlocksPerFlag2;
			break;
			
		case 2:
			blockCountToPass = level.BlocksPerFlag3;
			break;
		}
		
		// Flag n + 1 needs BlocksPerFlag(n + 1) blocks since the previous flag, and no flag spawns
		// once the level's NumFlags are taken.
		bool spawnFlag = mFlagBlockCount >= blockCountToPass && mFlagCount < level.NumFlags;
		
		if(spawnFlag && mFlagBlockBoardRef == null)
		{
			GameObject block = null;
			do
			{
				block = GetRandomBlock(false, false);
				mFlagBlockBoardRef = GetBlockBoardReference(block);
			}
			while(CurrentCarBoardReference() == mFlagBlockBoardRef 
				|| mBlockToSwapBoardRef == mFlagBlockBoardRef
				|| mBonusBlockBoardRef == mFlagBlockBoardRef
				|| mRefuelBlockBoardRef == mFlagBlockBoardRef);
			
			mActiveFlagPrefab = (GameObject)Instantiate(FlagPrefab, block.transform.position, new Quaternion());
			mActiveFlagPrefab.transform.parent = BoardOthers.transform;
			mActiveFlagPrefab.name = mActiveFlagPrefab.name.Replace("(Clone)", string.Empty);
			// The flag's cell also becomes the checkpoint block, whose reference is kept for the
			// swap after the flag is taken.
			mFlagActive = true;
			
			//Add the Car Checkpoint here...
			//We could do this when precreating the board
			
			mLevelCheckpointBlock = ReplaceBlock(block, ReplaceType.kReplaceEnd);
		}
		
		if(mActiveFlagPrefab != null && mTakenFlag)
		{
			mTakenFlag = false;
			destroyPrefab = true;			
			
			BonusTag bonusTag = mActiveFlagPrefab.GetComponent<BonusTag>();
			if(bonusTag != null)
			{
				if(bonusTag.ScoreMultipler > 1)
				{
					// Flags set the multiplier outright rather than multiplying it, and skip the
					// kMaxMultiplier cap.
					mScoreMultiplier = bonusTag.ScoreMultipler;
					mMultiplierCountUp = 0.0f;
				}
				
	            GameObject fx = bonusTag.AssociatedFX;
				if(fx != null)
				{
					GameObject block = GetBlockFromBoardReference(mFlagBlockBoardRef);
	                GameObject newFx = (GameObject)Instantiate(fx, block.transform.position, new Quaternion());
					newFx.transform.parent = BoardOthers.transform;
					newFx.name = newFx.name.Replace("(Clone)", string.Empty);
					mActiveFlagPrefabFx = newFx;
				}
			}

			mFlagActive = false;
			mFlagCount++;
			// Marks where the speed ramp towards the next flag begins.
			mBlockCountPerCheckPoint = mBlockCountPerGo;
		}
		
		if(destroyPrefab)
		{
			DestroyObject(mActiveFlagPrefab);
			mActiveFlagPrefab = null;
			mFlagBlockBoardRef = null;
			mFlagBlockCount = 0;
			
			//Switch out the block...
			mBlockToSwap = mLevelCheckpointBlock;
			// A marker already showing moves onto the checkpoint block, which replaces the earlier
			// target.
			mBlockToSwapBoardRef = GetBlockBoardReference(mBlockToSwap);
			if(mActiveWarningPrefab != null)
			{
				mActiveWarningPrefab.transform.position = mBlockToSwap.transform.position;
			}
			//bCheckPointpassed just a flag
			bCheckPointPassed = true;//added to make sure the checkpoint works with the next level
			//Fudge
			mSwapCountUp = 6.0f;
		}
		
		//Ripped out of the next version...
		Flag1 = mFlagCount > 0;
		// Flag1 to Flag3 are derived from mFlagCount each frame, so they can be cleared only by
		// resetting the count.
		Flag2 = mFlagCount > 1;
		Flag3 = mFlagCount > 2;
	}
	
	public void TakenRefuel()
	{
		mTakenRefuel = true;
	}
	
	/// <summary>
	/// Marks the car halted at the finish and lets it update its special state.
	/// </summary>
	public void HaltCar()
	{
		if(Car != null)
		{
			Car.HaltCar = true;
		}		
		
		Car.UpdateSpecial();
	
	}
	
	/// <summary>
	/// Starts a slowdown of fTime seconds towards the current speed times the factor: 60 * 0.5
	/// gives 30. The speed before the slowdown is kept, so the car returns to it afterwards.
	/// </summary>
	public void TakenSlowdown(float iSlowDownPercent, float fTime)
	{
		SlowStart = Time.time;
		SlowEnd = SlowStart + fTime;
		SlowdownCar = true;
		SlowDownValue = iSlowDownPercent;
		levelSpeedPreSlowdown = Car.Speed;
		SpeedCtrlObj.SlowDownTarget = Car.Speed * SlowDownValue;
		
		GameObject slowDownTimer = (GameObject)Instantiate(SlowDownTimer);
	}
	
	/// <summary>
	/// Ends the slowdown once Time.time passes SlowEnd and clears the target. Otherwise it updates
	/// the timer label, which counts from 10 whatever duration was given. 3.4 seconds in, 6.6
	/// rounds to "07".
	/// </summary>
	void UpdateSlowdown()
	{
		GameObject SlowdownTimer = GameObject.FindGameObjectWithTag("SlowdownTimer");
		
		if(!SlowdownCar)
		{
			
			SpeedCtrlObj.SlowDownTarget = 0.0f;
			//Destroy timer if it exists..
			if(SlowdownTimer)
			{
				Destroy(SlowdownTimer);	
			}
				
			return;
		}
		
		float TillTime = Time.time - SlowStart;
	
		//SlowdownTimer obj is given a time of 10 seconds
		//Therfore we need to reset it.
		//In the UpdateCarSpeedUpdate method we then manage the Car.Speed
		if(!SlowdownTimer)
		{
			
		}
		if(Time.time > SlowEnd)
		{
			SlowdownCar = false;
			SlowStart = 0.0f;
			SlowEnd = 0.0f;
			SpeedCtrlObj.SlowDownTarget = 0.0f;
			
			
			Destroy(SlowdownTimer);	
		}
		else
		{
			//UpdateTimer
			UI_Label SlowdownTimerLabel = SlowdownTimer.transform.Find("TEXT_Timer").GetComponent<UI_Label>();
			SlowdownTimerLabel.Text = (10.0f - TillTime).ToString("00");
		}
			
	}
	
	/// <summary>
	/// Spawns a refuel after RefuelFrequency seconds on a non-hazard cell not held by the car or
	/// another item, and removes it when taken or after RefuelTimeout. Taking it only counts a fuel
	/// pickup and shows its effect here; a new one waits until the active one is gone.
	/// </summary>
	void UpdateRefuels()
	{
		if(!mGamePlaying || RefuelPrefab == null) 
		{
			return;
		}

		mRefuelCountUp += Time.deltaTime;
		bool destroyPrefab = false;
		
		if(mRefuelCountUp > RefuelFrequency && mActiveRefuelPrefab == null)
		{
			GameObject block = null;
			do
			{
				block = GetRandomBlock(true, false);
				mRefuelBlockBoardRef = GetBlockBoardReference(block);
			}
			while(CurrentCarBoardReference() == mRefuelBlockBoardRef 
				|| mBlockToSwapBoardRef == mRefuelBlockBoardRef
				|| mBonusBlockBoardRef == mRefuelBlockBoardRef
				|| mFlagBlockBoardRef == mRefuelBlockBoardRef);
			
			GameObject prefab = RefuelPrefab;
			mActiveRefuelPrefab = (GameObject)Instantiate(prefab, block.transform.position, new Quaternion());
			mActiveRefuelPrefab.transform.parent = BoardOthers.transform;
			mActiveRefuelPrefab.name = mActiveRefuelPrefab.name.Replace("(Clone)", string.Empty);
		}
		else if(mActiveRefuelPrefab != null && mRefuelCountUp > RefuelTimeout)
		{
			destroyPrefab = true;
		}
		
		if(mActiveRefuelPrefab != null && mTakenRefuel)
		{
			mTakenRefuel = false;
			destroyPrefab = true;			
			
			BonusTag bonusTag = mActiveRefuelPrefab.GetComponent<BonusTag>();
			if(bonusTag != null)
			{
				if(mActiveRefuelPrefabFx != null)
				{
					DestroyObject(mActiveRefuelPrefabFx); 
				}
				
				GameObject fx = bonusTag.AssociatedFX;
				if(fx != null)
				{
					GameObject block = GetBlockFromBoardReference(mRefuelBlockBoardRef);
					GameObject newFx = (GameObject)Instantiate(fx, block.transform.position, new Quaternion());
					newFx.transform.parent = BoardOthers.transform;
					newFx.name = newFx.name.Replace("(Clone)", string.Empty);
					mActiveRefuelPrefabFx = newFx;
				}
				
				pGCManager.FuelPickups++;	
			}
		}
		
		if(destroyPrefab)
		{
			DestroyObject(mActiveRefuelPrefab); 
			mActiveRefuelPrefab = null;
			mRefuelBlockBoardRef = null;
			mRefuelCountUp = 0.0f;
		}
	}

	/// <summary>
	/// Fills each category's prefab list and assigns consecutive ranges. Percentages 30, 50 and 20
	/// give [0,30), [30,80) and [80,100); a category of 0 gets an empty range and is never chosen.
	/// </summary>
	void SetupCategories()
	{
		float currentRangeStart = 0.0f;
		foreach(CategoryProbability cp in SwapProbabilities)
		{
			foreach(GameObject prefab in BlockPrefabs)
			{
				BlockTag blockTag = prefab.GetComponent<BlockTag>();
				if(blockTag != null && blockTag.Category == cp.Category)
				{
					cp.AvailablePrefabs.Add(prefab);
				}
			}
			
			cp.RangeStart = currentRangeStart;
			cp.RangeEnd = cp.RangeStart + cp.Percentage;
			currentRangeStart += cp.Percentage;
		}
	}
	
	/// <summary>
	/// Draws an integer from 0 to 99, takes the category whose range contains it, and returns a
	/// uniformly random prefab from that category. It returns null when no range contains the draw.
	/// </summary>
	GameObject GetCategoryRandomBlockPrefab()
	{
		GameObject prefab = null;
		
		int val = UnityEngine.Random.Range(0, 100);
		foreach(CategoryProbability cp in SwapProbabilities)
		{
			if(val >= cp.RangeStart && val < cp.RangeEnd)
			{
				//Found category.
				int categoryIndex = UnityEngine.Random.Range(0, cp.AvailablePrefabs.Count);
				prefab = cp.AvailablePrefabs[categoryIndex];
			}
		}
		
		return prefab;
	}
	/// <summary>
	/// Waits for the web request to finish and shows ResetObj only when it completed without an
	/// error.
	/// </summary>
	IEnumerator WaitForRequest(WWW www) 
	{
		yield return www;
 
	    // check for errors
	  	if (www.error == null) 
		{
			ShowGameObject(ResetObj, true);	
		} 
	}
	
	string GetDataChunk(ref string strSource)
	{
		string curBit = string.Empty;
		int firstBit = strSource.IndexOf("<");
		int nextBit = strSource.IndexOf(">");
		
		if(firstBit == -1 && nextBit == -1)
		{
			//Problem with download.
		}
		
		curBit = strSource.Substring(firstBit, nextBit);
		strSource = strSource.Remove(firstBit, nextBit + 1);						
		
		curBit = curBit.Replace("<", string.Empty);
		curBit = curBit.Replace(">", string.Empty);
		return curBit;
	}
}
