/*
 * Drives a leaderboard panel with four toggle buttons (today, week, all-time and friends) and a
 * table of rows built as children of this transform. OnEnable clears both availability flags and
 * recolours the buttons. Update rebuilds the table once, destroying old rows and creating ten
 * sample rows from HiScorePrefab, and ResetTable clears the flag so the next frame rebuilds it.
 */
using UnityEngine;



public class GetHighScoresFromGC : MonoBehaviour {
	
	/// <summary>
	/// Colours as used here: BlueButton for an available tab, GreenButton for the selected one,
	/// GreyButton for a disabled one.
	/// </summary>
	private Color BlueButton	= new Color(0.176f, 0.580f, 1, 1);
	private Color GreenButton	= new Color(1, 0.768f, 0.176f, 1);
	private Color GreyButton	= Color.grey;
	
	private GameCenterR8 pGCManager;
	
	
	/// <summary>
	/// False means the next Update rebuilds the table; it is set true after each rebuild.
	/// </summary>
	private bool bDoOnce = false;

	
	
	
	public	GameObject HiScorePrefab;
	
	public	GameObject HiScorePrefabFB;
	
	public  Texture2D DefaultPicture;

	public	UI_ToggleButton TodayButton;
	
	public	UI_ToggleButton WeekButton;
	
	public	UI_ToggleButton AllButton;
	
	public	UI_ToggleButton FriendButton;
	
	private bool GCAvailable = false;
	private bool FBAvailable = false;


    void OnEnable()
	{

		// This colour is overwritten right away, since SetButtonStates below colours TodayButton
		// grey or blue.
		if(TodayButton)
		{
			TodayButton.Colour	= GreenButton;
		}
		
		GCAvailable = false;
		FBAvailable = false;
		
		SetButtonStates();
		
		
		

  	}
	
	
	void OnDisable()
	{
		
		
	}
	
	
	/// <summary>
	/// Enables and colours the three time-range buttons together from GCAvailable, and the friends
	/// button from FBAvailable.
	/// </summary>
	void SetButtonStates()
	{
		
		if(!GCAvailable)
		{
			TodayButton.IsEnabled = false;
			WeekButton.IsEnabled = false;
			AllButton.IsEnabled = false;
			
			TodayButton.Colour = GreyButton;
			WeekButton.Colour = GreyButton;
			AllButton.Colour = GreyButton;
			
		}
		else
		{
			TodayButton.IsEnabled = true;
			WeekButton.IsEnabled = true;
			AllButton.IsEnabled = true;
			
			TodayButton.Colour = BlueButton;
			WeekButton.Colour = BlueButton;
			AllButton.Colour = BlueButton;
			
		}
		
		if(!FBAvailable)
		{
			FriendButton.IsEnabled = false;
			FriendButton.Colour = GreyButton;
		}
		else
		{
			FriendButton.IsEnabled = true;
			FriendButton.Colour = BlueButton;
		}
	}
	
	
	
	// Use this for initialization
	void Start () 
	{
		
	}


	/// <summary>
	/// Clearing bDoOnce makes the next Update destroy and recreate all rows.
	/// </summary>
	public void ResetTable()
	{
		
		bDoOnce=false;
	}
	
	/// <summary>
	/// Highlights the button matching pGCManager.scoreDurationType and sets the others to blue,
	/// touching only buttons whose source is available; NONE changes nothing.
	/// </summary>
	void	SetButtonColours()
	{
		
		switch(pGCManager.scoreDurationType)
		{
			
		case GameCenterR8.ScoreTime.GCScoreToday:
			
			if(GCAvailable)
			{
				TodayButton.Colour = GreenButton;
				WeekButton.Colour = BlueButton;
				AllButton.Colour = BlueButton;
			}
			
			if(FBAvailable)
			{
				FriendButton.Colour = BlueButton;
			}
			
			break;
			
		case GameCenterR8.ScoreTime.GCScoreWeek:
			if(GCAvailable)
			{
				TodayButton.Colour = BlueButton;
				WeekButton.Colour = GreenButton;
				AllButton.Colour = BlueButton;
			}
			
			if(FBAvailable)
			{
				FriendButton.Colour = BlueButton;
			}
			
			break;
			
		case GameCenterR8.ScoreTime.GCScoreAllTime:
			if(GCAvailable)
			{
				TodayButton.Colour = BlueButton;
				WeekButton.Colour = BlueButton;
				AllButton.Colour = GreenButton;
			}
			
			if(FBAvailable)
			{
				FriendButton.Colour = BlueButton;
			}			
			break;
			
		case GameCenterR8.ScoreTime.FBScore:
			if(GCAvailable)
			{
				TodayButton.Colour = BlueButton;
				WeekButton.Colour = BlueButton;
				AllButton.Colour = BlueButton;
			}
			
			if(FBAvailable)
			{
				FriendButton.Colour = GreenButton;
			}			
			
			
			break;
			
		}
		
	}
	
	/// <summary>
	/// Looks up rows by zero-padded names for Record 1 to childCount: Record 3 gives Pos_03 and
	/// Record 12 gives Pos_12, and each child found is destroyed.
	/// </summary>
	void	ClearTable()
	{
		
		Debug.Log("Destroying Parent Root => "+transform.name+" Count => "+transform.childCount.ToString());
		
		
		int Max = transform.childCount+1;
		for(int Record=1;Record<Max;Record++)
		{
			
			string RecordString = "0";
			
			if(Record<10)
			{
				RecordString +=Record.ToString();
				
			}
			else
			{
				RecordString =Record.ToString();
				
			}
			
			string BarBaseNameString = "Pos_"+RecordString;
			
			Debug.Log("Searching for ... "+BarBaseNameString);
			
			GameObject DelObj = transform.Find(BarBaseNameString).gameObject;
			
			
			if(DelObj)
			{
				Debug.Log("Found Del Object");
				
				DestroyImmediate(DelObj);
				
				
			}
			else
			{
				Debug.Log(BarBaseNameString+" Not FOUND !!!");
			}
			
			
		}
	
	
	}
	

	
	
	// Update is called once per frame
	void Update () 
	{

		if(!bDoOnce)
		{
			// Destroyed from the last child back, so removing one does not skip the next.
			for(int i = transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(transform.GetChild(i).gameObject);
			}
			

			Debug.Log("CUNUSS");
			
			bDoOnce = true;
			
			
			
			// Creates ten rows, Pos_0 to Pos_9, placed 80 units apart through ControlPlacement.y,
			// so row 3 sits at 240; the names and scores are fixed sample text.
			for(int z=0;z<10;z++)
			{
				
				GameObject GenericHiScore = (GameObject) Instantiate(HiScorePrefab);
				
				string PosString = "0";

				if(GenericHiScore)
				{
					GenericHiScore.transform.Find("TEXT_NAME").GetComponent<UI_Label>().Text  = "TestPlayer"+z.ToString();
					GenericHiScore.transform.Find("TEXT_SCORE").GetComponent<UI_Label>().Text = "76232.12";
					GenericHiScore.transform.Find("TEXT_POS").GetComponent<UI_Label>().Text = z.ToString();
									
					GenericHiScore.GetComponent<UI_Container>().ControlPlacement.y =z*80;

					GenericHiScore.name = "Pos_"+z.ToString();
					GenericHiScore.transform.parent = transform;
					
					
				}
				
				
			}
		}
		
		
	}
}
