/*
 * Shows a Facebook friends score table under this object. Start asks the manager tagged FBManager
 * for scores. Update waits for m_bGotScores, then clears the old rows and builds one Pos_NN row
 * per entry with the first name, score, picture and position. The doOnce flag allows one build per
 * enable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class GetFBScoresOfficial : MonoBehaviour {

	public GameObject HiScorePrefabFB;
	public Texture2D DefaultPicture;

	FBOfficial pFBOfficial;
	bool doOnce = true;

	void OnEnable()
	{
		// Resetting the flag on every enable rebuilds the table from the scores already held when
		// the panel is shown again.
		doOnce = false;
	}

	// Use this for initialization
	void Start () 
	{
		pFBOfficial = GameObject.FindGameObjectWithTag("FBManager").GetComponent<FBOfficial>();
		pFBOfficial.QueryScores ();

		doOnce = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While logged out, the busy icon is hidden every frame and no table is built.
		if (FB.IsLoggedIn == false)
		{
			UI_Image BusyIcon = GameObject.FindGameObjectWithTag("WIFI_BusyIcon").GetComponent<UI_Image>();
			BusyIcon.IsVisible = false;
			return;
		}

		if (pFBOfficial.m_bGotScores && doOnce == false)
		{
			doOnce = true;
			ClearTable();


			GameObject.FindGameObjectWithTag("WIFI_BusyIcon").GetComponent<UI_Image>().IsVisible = false;

			int placement = 1;
			if (pFBOfficial.scores != null)
			{
				int entryCount = 0;
				foreach (object obj in pFBOfficial.scores) 
				{
					// Each entry is a dictionary holding a score and a nested user dictionary with
					// a name and an id.
					var entry = (Dictionary<string, object>) obj;
					var user = (Dictionary<string, object>) entry["user"];
					// Only the first word of the name is kept, so "First Last" shows as "First".
					string Name = ((string) user["name"]).Split(new char[] { ' ' })[0];
					
					string Score = entry["score"].ToString();
					
					entryCount++;
					
					GameObject ShopChild = Instantiate(HiScorePrefabFB) as GameObject;
					string paddedNumber = "0";
					if (ShopChild)
					{
						ShopChild.transform.Find("TEXT_NAME").GetComponent<UI_Label>().Text = Name;
						ShopChild.transform.Find("TEXT_SCORE").GetComponent<UI_Label>().Text = Score;

						Texture itexture;
						// Pictures are keyed by user id, and friends without one get
						// DefaultPicture.
						if(pFBOfficial.friendImages.TryGetValue( (string) user["id"] , out itexture))
						{
							ShopChild.transform.Find("PLY_BG").GetComponent<UI_Image>().Image = itexture as Texture2D;
						}
						else
						{
							ShopChild.transform.Find("PLY_BG").GetComponent<UI_Image>().Image = DefaultPicture;
						}

						if (placement < 10)
							paddedNumber = paddedNumber+placement.ToString();
						else
							paddedNumber = placement.ToString();
						
						// Rows are 80 units apart in score order, so third place sits at y 160 and
						// is named Pos_03.
						ShopChild.GetComponent<UI_Container>().ControlPlacement.y = (placement-1) * 80;
						
						ShopChild.name = "Pos_"+paddedNumber;
						ShopChild.transform.Find("TEXT_POS").GetComponent<UI_Label>().Text = paddedNumber;
						
						ShopChild.transform.parent = transform;
					}
					
					placement++;
				}
			}
		}
	}

	void ClearTable()
	{
		Debug.Log("Destroying Parent Root => "+name+" Count => "+transform.childCount.ToString());
		int end = transform.childCount + 1;
		
		// Rows are looked up by the Pos_NN names Update gives, from 01 up to the child count, and
		// each is destroyed at once.
		for (int d = 1; d < end; d++)
		{
			string paddedNumber = "0";
			if (d < 10)
				paddedNumber = paddedNumber + d.ToString();
			else
				paddedNumber = d.ToString();
			
			string strName = "Pos_"+paddedNumber;
			Debug.Log("Searching for ... "+strName);
			GameObject numChild = transform.Find(strName).gameObject;
			
			if (numChild)
			{ 
				Debug.Log("Found Del Object");
				DestroyImmediate(numChild);
			}
			else
			{
				Debug.Log(strName+" Not FOUND !!!");
			}
		}
	}
}
