using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Steamworks;

public class SteamPower : MonoBehaviour {
    private bool m_bInitialized;
    private bool m_bControllerInitialized;
    private bool DoOnce;

    public bool ScoreBoardHandleAvailable;
    public SteamLeaderboard_t m_SteamLeaderboard;
    private CallResult<LeaderboardFindResult_t> LeaderboardFindResult;

    public bool ScoreDataAvailable;
    public int ScoreDataCount;

    public SteamLeaderboardEntries_t m_SteamLeaderboardEntries;

    public struct ScoreData
    {
        public int _Rank;
        public int _Score;
        public CSteamID _SteamID;
    };
    public List<ScoreData> HighScores = new List<ScoreData>();

    private CallResult<LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;
    private CallResult<LeaderboardScoresDownloaded_t> LeaderboardScoresDownloaded;
    private CallResult<NumberOfCurrentPlayers_t> NumberOfCurrentPlayers;

    // Hooks
    private SteamAPIWarningMessageHook_t SteamAPIWarningMessageHook;

    static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText) {
        Debug.LogWarning(pchDebugText);
    }

    void Start ()
    {

    }

    public void PostScore ( int score )
    {
        int[] ScoreDetails = { 0 };

        SteamAPICall_t SteamAPICall = SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, score, ScoreDetails, 0);
        LeaderboardScoreUploaded.Set(SteamAPICall);
        Debug.Log("UploadLeaderboardScore(" + score + ", ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, " + score + ", ScoreDetails, 0) - " + SteamAPICall);
    }
    static SteamPower m_SteamTest = null;

    void Awake()
    {
        DebugConsole.isVisible = false;
        GameObject SteamOBJ = GameObject.FindGameObjectWithTag("Steam");
        
        if(SteamOBJ != this.gameObject)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        
		DontDestroyOnLoad (transform.gameObject);

		if (!Packsize.Test()) {
			throw new System.Exception ("Packsize is wrong! You are likely using a Linux/OSX build on Windows or vice versa.");
		}

		try {	// If Steam is not running or the game wasn't started through Steam, SteamAPI_Init() will fail and spit out an error message.
			m_bInitialized = SteamAPI.Init();
		} catch (System.DllNotFoundException e) { // We catch this exception here, as it will be the first occurence of it.
			Debug.LogError ("[Steamworks] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

#if !UNITY_WEBPLAYER
			Application.Quit();
#endif
			return;
		}

		if (!m_bInitialized) {
			Debug.Log( "SteamAPI_Init() failed" );
			return;
		}
		Debug.Log ("Steam Status => " + m_bInitialized);

		SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
		SteamClient.SetWarningMessageHook(SteamAPIWarningMessageHook);
	
		m_bControllerInitialized = SteamController.Init(Application.dataPath + "/controller.vdf");
		if(!m_bControllerInitialized) {
			Debug.LogWarning( "Steam Controller Failed to Initialize" );
		}
	
        m_SteamTest = this;
    }
	
	void OnEnable() {
        if (!m_bInitialized) {
            return;
        }

		// Set static reference object to this
		if (m_SteamTest == null) {
			m_SteamTest = this;
		}
		
		// Set SteamAPIWarningMessageHook
		if (SteamAPIWarningMessageHook == null) {
			SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t (SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook (SteamAPIWarningMessageHook);
		}
		NumberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
		LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
		LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
		LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
		
		// Links SteamLeaderboard_t object
		GetLeaderboard();
	}

	void OnApplicationQuit()
	{
		if (m_bControllerInitialized) {
			bool success = SteamController.Shutdown();

			if (!success) {
				Debug.LogWarning( "SteamController.Shutdown() returned false" );
			}
		}
		
		if (m_bInitialized) {
			SteamAPI.Shutdown();
		}
	}

	void LateUpdate () {
        {
			// Run Steam client callbacks
			if (m_bInitialized) {
				SteamAPI.RunCallbacks ();
			}
		}
	}

    void Update()
    {
        if (!DoOnce && ScoreBoardHandleAvailable)
        {
            DoOnce = true;
            DownloadLeaderboardData();
        }
    }
    #region Steam Api Calls
        public void GetNumberOfPlayers()
    {
        SteamAPICall_t SteamAPICall = SteamUserStats.GetNumberOfCurrentPlayers();
        NumberOfCurrentPlayers.Set(SteamAPICall);
        Debug.Log("GetNumberOfCurrentPlayers() - " + SteamAPICall);
    }

        public void GetLeaderboard()
        {
            SteamAPI.RunCallbacks();
            SteamAPICall_t SteamAPICall = SteamUserStats.FindLeaderboard("Racer8HighScores");
            LeaderboardFindResult.Set(SteamAPICall);
        }

        public void DownloadLeaderboardData()
	    {
            SteamAPICall_t SteamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 99);
            LeaderboardScoresDownloaded.Set(SteamAPICall);
        }
    #endregion
    #region CallBacks/Hooks
    void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t pCallback, bool bIOFailure) {
		Debug.Log("[" + NumberOfCurrentPlayers_t.k_iCallback + " - NumberOfCurrentPlayers] - " + pCallback.m_bSuccess + " -- " + pCallback.m_cPlayers);
	}
	
	void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure) {
		Debug.Log("[" + LeaderboardFindResult_t.k_iCallback + " - LeaderboardFindResult] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_bLeaderboardFound);

        if (pCallback.m_bLeaderboardFound != 0)
        {
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
            ScoreBoardHandleAvailable = true;
        }
    }
	
	void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure) {
		Debug.Log("[" + LeaderboardScoreUploaded_t.k_iCallback + " - LeaderboardScoreUploaded] - " + pCallback.m_bSuccess + " -- " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_nScore + " -- " + pCallback.m_bScoreChanged + " -- " + pCallback.m_nGlobalRankNew + " -- " + pCallback.m_nGlobalRankPrevious);
		DownloadLeaderboardData();
	}
	
    void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        ScoreDataCount = pCallback.m_cEntryCount;
        m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
        HighScores.Clear();

        ScoreData Score = new ScoreData();

        for (int i = 0; i < pCallback.m_cEntryCount; i++)
        {
            LeaderboardEntry_t LeaderBoardEntry;
   
            int ScoreDetails;
            SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, i, out LeaderBoardEntry, out ScoreDetails, 3);

            Score._Rank = LeaderBoardEntry.m_nGlobalRank;
            Score._Score = LeaderBoardEntry.m_nScore;
            Score._SteamID = LeaderBoardEntry.m_steamIDUser;
            HighScores.Add(Score);
        }
        Debug.Log("Hello - Download Query Handler");
        ScoreDataAvailable = true;
    }
    #endregion
}
