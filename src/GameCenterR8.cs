/*
 * Keeps the player's progress, statistics, settings, currency and owned cars and skins on one
 * object that survives scene loads, and mirrors them to PlayerPrefs. Awake keeps a single tagged
 * instance, zeroes the statistics and calls LoadData. LoadData runs again whenever the application
 * resumes from pause. Purchases are a two-step flow: SetCarCost or SetPaintCost stages an item and
 * a price, then BuyCar or BuyPaint deducts the price, records the item and calls SaveData.
 * SaveData and LoadData must use matching keys, and each owned-item list is stored as a count plus
 * one indexed key per entry.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class GameCenterR8 : MonoBehaviour {

	public struct FBFriendData
	{
		public string name;
		public string score;
		public string userID;
	}


	/// <summary>
	/// Selected leaderboard range; GetHighScoresFromGC.SetButtonColours highlights the matching tab
	/// from this value, and NONE highlights none.
	/// </summary>
	public enum ScoreTime {NONE,GCScoreToday,GCScoreWeek,GCScoreAllTime,FBScore};

	public int CurrentScore	= 0;  // placeholder only!!


	// Highscore stats
	public int TimesPlayed = 0;
	public float AvgMilesTraveledInGame = 0;
	public int MilesTraveledInTotal = 0;
	public float TimePlayed = 0;
	public float AvgTimePerLevel = 0;
	public int TotalScore = 0;
	public float AvgScorePerLevel = 0;
	public int SoftCurrency = 0;
	public int CurrentStage = 0;
    public int CurrentLevel = 0;
	public int MapLevel = 0;

	// blow away
	public int BestScore = 0;
	public int BonusCount = 0;
	public int FuelPickups = 0;
	public int TotalCrashes = 0;
	public int TotalOutOfFuel = 0;
	public int TotalRefuels = 0;
	public int TotalRepairs = 0;
	public int BlocksForBonus =0;



	public bool FB_UseFB = false;
	public bool FB_LoggedIn = false;

	/// <summary>
	/// Volumes default to 1 here, in GCReset, and in LoadData when no key is stored; SaveVolumes
	/// persists just these two.
	/// </summary>
	public float MusicVolume = 1.0f;
	public float SFXVolume = 1.0f;

	/// <summary>
	/// Scene name loaded by DoWin; while it is empty, DoWin only logs.
	/// </summary>
	public string WinLevel = string.Empty;
    private GameObject GameButt;

	public ScoreTime scoreDurationType = ScoreTime.NONE;



    public  bool GCPlayerLoggedIn = false;


    //Local Data

    public bool GameCompleted = false;

    // Player Data
    public int mCarToUse = 0;
    public int mCarSkinToUse = 0;

	public bool mTutorialDone = false;

	public bool StartButton = false;

	// Was the data initialized correctly?
	public bool mDataLoaded = false;
	
    public Texture UserTexture;
    public Texture FriendTexture;
    
    public int HighScore;
    
    public string Username  = string.Empty;
    
    // To connect to the Apple store on startup or not ...
    public bool bGCAvailable = false;

    /// <summary>
    /// Skin id that BuyPaint appends to mCarSkinsBought; no method in this class assigns it, so it
    /// stays -1 unless it is set from outside.
    /// </summary>
    public int iNewPaintCode = -1;
    public int iNewPaint = 0;
    public int iNewCar = 0;
	
    /// <summary>
    /// Price staged by SetPaintCost and deducted by BuyPaint; it is -1 until the first SetPaintCost
    /// and 0 after CancelPaintBuy.
    /// </summary>
    private int iPaintCost = -1;

    /// <summary>
    /// Price staged by SetCarCost and deducted by BuyCar; CancelCarBuy leaves it unchanged.
    /// </summary>
    private int iNewCarCost = -1;
	
	public int iBonusCoins = 0;

	public int iBonusLevel = 0;

    /// <summary>
    /// LoadData reads these counts to know how many Car_ and CarSkin_ keys to load, while SaveData
    /// writes the lists' own Count rather than these fields.
    /// </summary>
    public int nCarsBought = 1 ;
    public int nSkinsBought = 1;
	
	public int iHighestBonusLevel = -1;

	/// <summary>
	/// Owned car and skin ids, rebuilt from scratch by LoadData and GCReset; duplicates are not
	/// filtered.
	/// </summary>
	public List<int> mCarsBought = new List<int>();
    public List<int> mCarSkinsBought = new List<int>();
	
    

	/// <summary>
	/// True until LoadData seeds the starter inventory; SaveData stores it as InitialLoad, so the
	/// seeding repeats on every LoadData until a SaveData persists the cleared flag.
	/// </summary>
	private bool mInitalLoad = true;

    /// <summary>
    /// Stages a paint purchase without spending anything; BuyPaint later applies iNewPaint and
    /// iPaintCost.
    /// </summary>
    public void SetPaintCost(int iPaintIDX, int iPaintCostTemp)
    {
        iNewPaint = iPaintIDX;
        iPaintCost = iPaintCostTemp;
    }
	

    public void SetCarCost(int iCarIDX, int iCarCostTemp)
    {
        iNewCar = iCarIDX;
        iNewCarCost = iCarCostTemp;
    }

    public int GetTempPaintID()
    {
        return iNewPaint;
    }

    public int GetTempCarID()
    {
        return iNewCar;
    }

    /// <summary>
    /// No balance check happens here, so SoftCurrency can go negative: 100 coins with a staged cost
    /// of 150 leaves -50. The list records iNewPaintCode while the equipped skin becomes iNewPaint,
    /// and SaveData persists the result at once.
    /// </summary>
    public void BuyPaint()
    {
        SoftCurrency = SoftCurrency - iPaintCost;
        mCarSkinsBought.Add(iNewPaintCode);
        mCarSkinToUse = iNewPaint;
        SaveData();
    }
    
    /// <summary>
    /// Deducts the staged car price, adds the car id to the owned list, equips it and saves; 300
    /// coins and a cost of 120 leave 180. Calling it twice adds the same id twice.
    /// </summary>
    public void BuyCar()
    {
        SoftCurrency = SoftCurrency - iNewCarCost;
        mCarsBought.Add(iNewCar);
        mCarToUse = iNewCar;
        SaveData();
    }

    /// <summary>
    /// Clears the staged paint and its cost, so a later BuyPaint without a new SetPaintCost deducts
    /// nothing.
    /// </summary>
    public void CancelPaintBuy()
    {
        iNewPaint = 0;
        iPaintCost = 0;
    }

    public void CancelCarBuy()
    {
        iNewCar = 0;
    }

    /// <summary>
    /// Restores new-game defaults in memory only; nothing is written until SaveData runs. It leaves
    /// mInitalLoad, mDataLoaded and the staged purchase fields as they are.
    /// </summary>
    public void GCReset()
    {

        CurrentScore  = 0;

        // Highscore stats
        TimesPlayed  = 0;
        AvgMilesTraveledInGame  = 0;
        MilesTraveledInTotal  = 0;
        TimePlayed  = 0;
        AvgTimePerLevel  = 0;
        TotalScore  = 0;
        AvgScorePerLevel  = 0;
        SoftCurrency =0;
        CurrentStage  = 1;
        CurrentLevel  = 0;
    	MapLevel = 0;

        // blow away
        BestScore  = 0;
        BonusCount  = 0;
        FuelPickups  = 0;
        TotalCrashes  = 0;
        TotalOutOfFuel  = 0;
        TotalRefuels  = 0;
        TotalRepairs  = 0;
        BlocksForBonus =0;


        MusicVolume = 1.0f;
        SFXVolume = 1.0f;      

        FB_UseFB = false;
        FB_LoggedIn = false;

        GameCompleted = false;

        nCarsBought = 1;
		nSkinsBought = 1;
        mTutorialDone = false;
		
        // Seeds car 0 and the twelve starter skin ids; the first-load block in LoadData seeds the
        // same ids, so the two lists must change together.
        mCarsBought.Clear();
        mCarSkinsBought.Clear();
        mCarsBought.Add(0);

        mCarSkinsBought.Add(0);
        mCarSkinsBought.Add(5);
        mCarSkinsBought.Add(100);
        mCarSkinsBought.Add(105);
        mCarSkinsBought.Add(200);
        mCarSkinsBought.Add(205);
        mCarSkinsBought.Add(300);
        mCarSkinsBought.Add(305);
        mCarSkinsBought.Add(400);
        mCarSkinsBought.Add(405);
        mCarSkinsBought.Add(500);
        mCarSkinsBought.Add(505);

        mCarToUse = 0;
        mCarSkinToUse = 0;

    }


	/// <summary>
	/// Writes only the two volume keys and flushes PlayerPrefs, leaving all other progress unsaved.
	/// </summary>
	public void SaveVolumes()
	{
		PlayerPrefs.SetFloat("MusicVol",MusicVolume);
		PlayerPrefs.SetFloat("SFXVol",SFXVolume);
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Persists every field under a fixed key and flushes to disk. Key names must match LoadData
	/// exactly, including the spelling TotalRefules; renaming one side makes the next load fall
	/// back to its default.
	/// </summary>
	public void SaveData()
	{
		PlayerPrefs.SetFloat("MusicVol",MusicVolume);
		PlayerPrefs.SetFloat("SFXVol",SFXVolume);
		PlayerPrefs.SetInt("CurrentScore",CurrentScore);

        // Highscore stats
        PlayerPrefs.SetInt("TimesPlayed",TimesPlayed);
        PlayerPrefs.SetFloat("AvgMilesTraveledInGame",AvgMilesTraveledInGame);
        PlayerPrefs.SetInt("MilesTraveledInTotal",MilesTraveledInTotal);
        PlayerPrefs.SetFloat("TimePlayed",TimePlayed);
        PlayerPrefs.SetFloat("AvgTimePerLevel",AvgTimePerLevel);
        PlayerPrefs.SetInt("TotalScore",TotalScore);
        PlayerPrefs.SetFloat("AvgScorePerLevel",AvgScorePerLevel);
        PlayerPrefs.SetInt("SoftCurrency",SoftCurrency);
        PlayerPrefs.SetInt("CurrStage",CurrentStage);
        PlayerPrefs.SetInt("CurrLevel",CurrentLevel);
		PlayerPrefs.SetInt("CurrMap",MapLevel);
	
        // blow away
        PlayerPrefs.SetInt("BestScore",BestScore);
        PlayerPrefs.SetInt("BonusCount",BonusCount);
        PlayerPrefs.SetInt("FuelPickups",FuelPickups);
        PlayerPrefs.SetInt("TotalCrashes",TotalCrashes);
        PlayerPrefs.SetInt("TotalOutOfFuel",TotalOutOfFuel);
        PlayerPrefs.SetInt("TotalRefules",TotalRefuels);
        PlayerPrefs.SetInt("TotalRepairs",TotalRepairs);
        PlayerPrefs.SetInt("BonBlocks",BlocksForBonus);
	
        PlayerPrefs.SetInt("FBUseOK",Convert.ToInt32(FB_UseFB));
        PlayerPrefs.SetInt("FBLoggedIn",Convert.ToInt32(FB_LoggedIn));
        PlayerPrefs.SetInt("GameCompleted",Convert.ToInt32(GameCompleted));
		
        PlayerPrefs.SetInt("CarToUse",mCarToUse);
        PlayerPrefs.SetInt("CarSkinToUse",mCarSkinToUse);
        // Counts are stored so LoadData knows how many indexed keys follow; entries beyond a
        // shorter new count stay in PlayerPrefs but are no longer read.
        PlayerPrefs.SetInt("CarsBought",mCarsBought.Count);
        PlayerPrefs.SetInt("CarSkinsBought",mCarSkinsBought.Count);

        PlayerPrefs.SetInt("TutorialDone",Convert.ToInt32(mTutorialDone));

        // Saving this after LoadData has cleared it is what stops the starter inventory from being
        // seeded again on later loads.
        PlayerPrefs.SetInt("InitialLoad", Convert.ToInt32(mInitalLoad));
		
        // Stores each car id under Car_0, Car_1 and so on, in list order.
        for (int z=0;z<mCarsBought.Count;z++)
        {
            string StringKey = "Car_"+z.ToString();
            PlayerPrefs.SetInt(StringKey,mCarsBought[z]);
            
        }
		

        for (int z=0;z<mCarSkinsBought.Count;z++)
        {
            string StringKey = "CarSkin_"+z.ToString();
            PlayerPrefs.SetInt(StringKey,mCarSkinsBought[z]);
        }

		
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Replaces the in-memory state with PlayerPrefs values, using the second argument as the
    /// default when a key is absent; for example, CurrStage falls back to 1 and the volumes to 1.0.
    /// Unsaved in-memory changes are lost.
    /// </summary>
    public void LoadData()
    {
        MusicVolume		= PlayerPrefs.GetFloat("MusicVol",1.0f);
        SFXVolume		= PlayerPrefs.GetFloat("SFXVol",1.0f);
        CurrentScore	= PlayerPrefs.GetInt("CurrentScore",0);

        // Highscore stats
        TimesPlayed				= PlayerPrefs.GetInt("TimesPlayed",0);
        AvgMilesTraveledInGame	= PlayerPrefs.GetFloat("AvgMilesTraveledInGame",0);

        MilesTraveledInTotal	= PlayerPrefs.GetInt("MilesTraveledInTotal",0);
        TimePlayed				= PlayerPrefs.GetFloat("TimePlayed",0);
        AvgTimePerLevel			= PlayerPrefs.GetFloat("AvgTimePerLevel",0);
        TotalScore				= PlayerPrefs.GetInt("TotalScore",0);
        AvgScorePerLevel		= PlayerPrefs.GetFloat("AvgScorePerLevel",0);
        SoftCurrency			= PlayerPrefs.GetInt("SoftCurrency",0);
        CurrentStage				= PlayerPrefs.GetInt("CurrStage",1);
        CurrentLevel			= PlayerPrefs.GetInt("CurrLevel",0);
		MapLevel				= PlayerPrefs.GetInt("CurrMap",0);

        // blow away
        BestScore				= PlayerPrefs.GetInt("BestScore",0);
        BonusCount				= PlayerPrefs.GetInt("BonusCount",0);
        FuelPickups				= PlayerPrefs.GetInt("FuelPickups",0);
        TotalCrashes			= PlayerPrefs.GetInt("TotalCrashes",0);
        TotalOutOfFuel			= PlayerPrefs.GetInt("TotalOutOfFuel",0);
        TotalRefuels				= PlayerPrefs.GetInt("TotalRefules",0);
        TotalRepairs			= PlayerPrefs.GetInt("TotalRepairs",0);
        BlocksForBonus			= PlayerPrefs.GetInt("BonBlocks",0);
	
        // Booleans are stored as 0 or 1, and any nonzero stored value reads as true.
        FB_UseFB = Convert.ToBoolean( PlayerPrefs.GetInt("FBUseOK",0));
        FB_LoggedIn = Convert.ToBoolean( PlayerPrefs.GetInt("FBLoggedIn",0));
        GameCompleted =	Convert.ToBoolean( PlayerPrefs.GetInt("GameCompleted",0));
		
        mCarToUse = PlayerPrefs.GetInt("CarToUse",0);
        mCarSkinToUse = PlayerPrefs.GetInt("CarSkinToUse",0);

        nCarsBought = PlayerPrefs.GetInt("CarsBought",1);
        nSkinsBought = PlayerPrefs.GetInt("CarSkinsBought",1);
        mTutorialDone = Convert.ToBoolean( PlayerPrefs.GetInt("TutorialDone",0));

        mInitalLoad = Convert.ToBoolean(PlayerPrefs.GetInt("InitialLoad",1));
		

        // Both lists are emptied first; the optional starter seed and the indexed reads then
        // append to them.
        mCarsBought.Clear();
        mCarSkinsBought.Clear();
  
        // First load: grants 100 coins, overriding the SoftCurrency read above, seeds the starter
        // items, and clears the flag in memory only.
        if(mInitalLoad)
        {
            SoftCurrency = 100;
            mCarsBought.Add(0);
            mCarSkinsBought.Add(0);

            mCarSkinsBought.Add(5);
            mCarSkinsBought.Add(100);
            mCarSkinsBought.Add(105);
            mCarSkinsBought.Add(200);
            mCarSkinsBought.Add(205);
            mCarSkinsBought.Add(300);
            mCarSkinsBought.Add(305);
            mCarSkinsBought.Add(400);
            mCarSkinsBought.Add(405);
            mCarSkinsBought.Add(500);
            mCarSkinsBought.Add(505);

            mInitalLoad = false;
        }
        

        // Appends nCarsBought ids read from Car_0 upward after any seeded entries; a missing key
        // yields -1. On a fresh install nCarsBought defaults to 1 and Car_0 is absent, so the list
        // ends as 0 then -1.
        for (int z=0;z<nCarsBought;z++)
        {
            string StringKey = "Car_"+z.ToString();
            int tmpID = PlayerPrefs.GetInt(StringKey,-1);
            mCarsBought.Add(tmpID);
        }
		

        for (int z=0;z<nSkinsBought;z++)
        {
            string StringKey = "CarSkin_"+z.ToString();
            int tmpID = PlayerPrefs.GetInt(StringKey,-1);
            mCarSkinsBought.Add(tmpID);
        }

        // Marks that LoadData has finished at least once.
        mDataLoaded = true;
		
        DebugStats();
    }

	
	
	void OnEnable()
	{
		Debug.Log("Starting GAME CENTER");
	}


	/// <summary>
	/// Reloads from PlayerPrefs when the app resumes; pausing itself saves nothing.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(! paused)
		{
			LoadData();
		}
	}

    void OnDisable()
    {

    }


	/// <summary>
	/// Zeroes the score, statistic counters and currency, leaving stage, level, settings and owned
	/// items alone; Awake calls it just before LoadData overwrites most of these values.
	/// </summary>
	private void	ClearStats()
	{
		
		CurrentScore	= 0;
		
		TimesPlayed				= 0;
		AvgMilesTraveledInGame	= 0;
		MilesTraveledInTotal	= 0;
		TimePlayed = 0;
		MilesTraveledInTotal	= 0;
		TotalScore				= 0;
		AvgScorePerLevel		= 0;
        SoftCurrency			=0;

        BestScore				= 0;
        BonusCount				= 0;
        FuelPickups				= 0;
        TotalCrashes			= 0;
        TotalOutOfFuel			= 0;
        TotalRefuels			= 0;
        TotalRepairs			= 0;
	}

	/// <summary>
	/// Formats the main statistics into a single string; LoadData calls this at the end of every
	/// load.
	/// </summary>
	public void	DebugStats()
	{
		string strDebugStats 	= string.Format("Times played [{0}]    AvgMilesPerLevel[{1}]   TotalMiles[{2}]   TotalTimePlayed[{3:0.00]}   AvgTimePerLevel[{4:0.00}]   TotalScore[{5}]   AvgScore[{6:0.00}]    SoftCurrency[{7}]   CurrentLevel[{8}]",TimesPlayed,AvgMilesTraveledInGame,MilesTraveledInTotal,TimePlayed.ToString(),AvgTimePerLevel.ToString(),TotalScore,AvgScorePerLevel,SoftCurrency,CurrentLevel);
		
	}



	/// <summary>
	/// Adds coinValue to the balance and saves immediately, so granted coins persist even if the
	/// app closes before the next save.
	/// </summary>
	public void	PurchaseCoins(int coinValue)
	{
		// Add coin to players wallet using IAP success system!

		Debug.Log("Adding Soft Coins => "+coinValue.ToString());

		SoftCurrency += coinValue;
		SaveData();
		


	}



    /// <summary>
    /// Keeps one persistent manager: if the GCManager-tagged object returned by the lookup is not
    /// this one, this copy is destroyed at once and returns before loading; otherwise it survives
    /// scene changes and loads saved data.
    /// </summary>
    void	Awake()
    {

        GameObject GCControllerTemp = GameObject.FindGameObjectWithTag("GCManager");
        if (GCControllerTemp != gameObject)
        {
			DestroyImmediate(gameObject);
			return;
        }
        else
            DontDestroyOnLoad(gameObject);

	
        ClearStats();
		LoadData();
    }
    	
	
	void	Start()
    {
		
	}

	void	SavePlayerDataLocally()
	{

	}

	void	LoadPlayerDataLocally()
	{

	}
	
	
	/// <summary>
	/// Loads the scene named by WinLevel; an empty name only logs.
	/// </summary>
	public void DoWin()
	{
		Debug.Log("DO WIN !!!!");
		if(WinLevel!=string.Empty)
		{
			Application.LoadLevel(WinLevel);
		}
		
	
				
	}
	
	
}
