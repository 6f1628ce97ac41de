/*
 * On its first LateUpdate only, finds the GameCenterR8 on the object tagged GCManager and enables
 * each child button from Button_01 up to the one for CurrentLevel.
 */
using UnityEngine;

public class ActiveLevelButtons : MonoBehaviour
{
    GameCenterR8	pGCManager				= null;
    bool			DoLevelLights			= false;

	void Start()
	{
		DoLevelLights = false;
	}
	void LateUpdate()
	{
		if(DoLevelLights == false)
		{
			// Set before the lookup so the work runs once, even when no manager is found.
			DoLevelLights = true;
			pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
			if(pGCManager)
			{
			        int iLevel = pGCManager.CurrentLevel + 1;
			
				string iButtonName = string.Empty;
				// Example: CurrentLevel 11 gives iLevel 12, so Button_01 through Button_11 are
				// switched on.
				for(int i = 1;  i < iLevel; i++)
				{
					// Numbers below 10 get a leading zero, giving "Button_07"; 10 and up give
					// "Button_12".
					if(i < 10)
					{
						iButtonName = "Button_0";
					}
					else
					{
						iButtonName = "Button_";	
					}
					
					iButtonName += (i.ToString());
					
					Debug.Log("Searchign for Button --> " + iButtonName + " Curr lev => " + iLevel.ToString());
					
					// A missing button is skipped.
					Transform mMapButton	= this.gameObject.transform.Find(iButtonName);
					if(mMapButton)
					{
						UI_Button mButton = mMapButton.GetComponent<UI_Button>();
						if(mButton)
						{
							mButton.IsEnabled = true;
							mButton.SwapState(true);
						}
					}
				}
			}
		}
	}
}
