/*
 * Keeps one object that survives scene loads and holds Facebook login state, score data,
 * leaderboard lists and a pending action name. In Start, a copy that is not the object returned
 * for the FBManager tag destroys itself at once. Only the one that remains is marked to persist,
 * and it loads the Icon_75 texture from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBManager : MonoBehaviour
{
    #region Private Vars
    const string FB_APP_ID           = "YOUR_FB_APP_ID";
    /// <summary>
    /// nextAction takes one of these four names, so an action can be remembered by name and handled
    /// later.
    /// </summary>
    const string NEXT_ACTION_NONE    = "NextActionNone";
    const string NEXT_ACTION_POST_SCORE    = "NextActionPostScore";
    const string NEXT_ACTION_POST_TO_WALL  = "NextActionPostToWall";
    const string NEXT_ACTION_POST_REQUEST_PERMISSION  = "NextActionRequestPermission";

    public const string ICON_URL = "http://www.evvetec.com/FB_R8Title.jpg";
    public bool   _FBLoggedIn = false;
    public bool   SessionValid  = false;
    public string     _userId  = string.Empty; 
    /// <summary>
    /// Read-only view of _bestScore, which starts at -1.
    /// </summary>
    public  int  bestScore {  get { return _bestScore; } }

    private string     FBAccessToken =  string.Empty;
    private Dictionary<string, object> pResponse = new Dictionary<string , object>();
    private bool _canUserUseFacebookComposer = false;
    private bool _hasPublishPermission = false;
    private bool _hasPublishActions = false;
    private bool _RequestingPermisions = false;
	private Texture2D image;
	public Texture2D FBProfileImage;
    private bool PictureReceived = false;
	public List<Texture2D> userListAvatars;
	public List<string> userListNames;
	public List<double> userListScores;
	
    /// <summary>
    /// -1 sits outside the range of zero and positive scores.
    /// </summary>
    private int _bestScore = -1;
	
	private int leaderboardTotal = 0;
	private int leaderboardCount = 0;
	
    private string nextAction = NEXT_ACTION_NONE;
	private string _currentId;
	
	public string currentId
	{
		get
		{
			return _currentId;
		}
	}
	
    /// <summary>
    /// Permission names held as plain strings.
    /// </summary>
    private string[] permissions = new string[] {"publish_stream", "publish_actions", "friends_games_activity", "user_games_activity"};
	private List<object> currentPermissions;
	private bool permissionIsValid;
    #endregion


    private int tempScore;

    public int lastScore = 0;

	UnityEngine.Texture imageF;
	
	private bool FBLogonCalled = false;
	
    void Start()
    {
        GameObject FBManFind = GameObject.FindGameObjectWithTag("FBManager");
        // When several copies exist, the tag lookup returns just one, and every other copy removes
        // itself.
        if (FBManFind != gameObject) {
            DestroyImmediate (gameObject);
            return;
        }
		DontDestroyOnLoad (gameObject);
		imageF = (UnityEngine.Texture) Resources.Load("Icon_75", typeof(UnityEngine.Texture));
    }
}
