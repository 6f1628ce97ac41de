/*
 * Each time it is enabled, loads saved progress from the GCManager's GameCenterR8, scrolls the
 * stage scroller to the current stage, and in the child named "Stage_" plus that stage number sets
 * the container's alpha and hides its lock. It also positions the player marker against the level
 * buttons. If the saved map level equals the current level, the marker is placed at the current
 * button. Otherwise the marker starts at the saved level's button, the manager's MapLevel is set
 * to the current level and saved, and Update slides the marker to the current level's button.
 */
using UnityEngine;

public class AnimateLevelProg : MonoBehaviour
{
    /// <summary>
    /// One-based: the manager's zero-based MapLevel plus 1.
    /// </summary>
    int				MapLevel				= 0;
    /// <summary>
    /// One-based: the manager's zero-based CurrentLevel plus 1.
    /// </summary>
    int				MapCurrent				= 0;
    /// <summary>
    /// yMod and xMod are added to a button's placement to get the marker's position beside it.
    /// </summary>
    public float	yMod					= -100;
    public float	xMod					= -33;
    /// <summary>
    /// The slide ends once (elapsed seconds × Speed) passes 1, so 0.2 gives about 5 seconds.
    /// </summary>
    public float	Speed					= 0.2f;			
    public GameObject	pScrollRoot			= null;
    GameCenterR8	pGCManger				= null;
    bool			bAnimate				= false;
    UI_Button		pMapCurrButt			= null;
    UI_Button		pMapNextButt			= null;
    UI_Container	pPlayerContainer		= null;
    UI_ScrollingContainer	pStageScroller	= null;
    float			StartTime				= 0.0f;
    
    void Start()
    {
    }
    
    void OnEnable()
    {
        Debug.Log("ENABLED!!!!");
        
        GameObject GCManager = GameObject.FindGameObjectWithTag("GCManager");
        if(GCManager)
        {
            pGCManger = GCManager.GetComponent<GameCenterR8>();
            pGCManger.LoadData();
            MapLevel = pGCManger.MapLevel + 1;
            MapCurrent = pGCManger.CurrentLevel + 1;
            
            Debug.Log("Saved Level State MODIFIED  = " + MapLevel.ToString() + " : " + MapCurrent.ToString());
        }


        //SCROLL TO CURRENT SUCCESSFUL STAGE
        try
        {
            // Each stage is 1024 units to the left: stage 1 gives 0 and stage 3 gives -2048. Any
            // exception in this block, such as a missing manager, is only logged.
            float Stage = (-1024.0f * (pGCManger.CurrentStage - 1));
            Debug.Log("Current Stage = " + pGCManger.CurrentStage.ToString() + " OFFSET "+ Stage.ToString());
            pStageScroller = pScrollRoot.transform.gameObject.GetComponent<UI_ScrollingContainer>();
            if(pStageScroller)
            {
                pStageScroller.LockTarget.x = Stage;
                pStageScroller.Force();
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e);
        }

        
        //First we check to see if we in fact have Current > Previous
        if(MapLevel == MapCurrent) //this is the first entry to the level select => we assign the player to the first node
        {
            // Static case: no level gained since the last save.
            int CurrStage = pGCManger.CurrentStage;
            string LevelScrollName = "Stage_" + CurrStage.ToString();
            GameObject mMapCont = pScrollRoot.transform.Find(LevelScrollName).gameObject;
            
            //assign the location to either the first press => button 1 or the last successufl press
            if(mMapCont)
            {
                UI_Container mCont = mMapCont.GetComponent<UI_Container>();
                if(mCont)
                {
                    mCont.Colour.a = 255.0f;
                }

                //Disable the Lock pop up
                try
                {
                    // A missing Lock_Container throws here, and the exception is only logged.
                    mMapCont.transform.Find("Lock_Container").GetComponent<UI_Container>().IsVisible = false;
                }catch(System.Exception e)
                {
                    Debug.Log(e);
                }

                pPlayerContainer = null;
                GameObject PlayerCont = mMapCont.transform.Find("PLAYER_Container").gameObject;
                if(PlayerCont)
                {
                    pPlayerContainer = PlayerCont.GetComponent<UI_Container>();
                }
                if(pPlayerContainer == null)
                {
                    Debug.Log("No plaeyr shield in map");
                }
                GameObject mMapButtons = mMapCont.transform.Find("MAP_Container").gameObject;
                if(mMapButtons)
                {
                    //construct the button names
                    string ButtonNameN = "Button_";
                    string ButtonNameC = "Button_";
                    // Pads to two digits: 7 gives "Button_07" and 12 gives "Button_12".
                    if(MapLevel > 9)
                    {
                        ButtonNameN += (MapLevel.ToString());
                    }
                    else
                    {
                        ButtonNameN += ("0" + MapLevel.ToString());    
                    }
                    if(MapCurrent > 9)
                    {
                        ButtonNameC += (MapCurrent.ToString());
                    }
                    else
                    {
                        ButtonNameC += ("0" + MapCurrent.ToString());    
                    }
                    
                    UI_Button mNextButt = mMapButtons.transform.Find(ButtonNameN).GetComponent<UI_Button>();
                    UI_Button mCurrButt = mMapButtons.transform.Find(ButtonNameC).GetComponent<UI_Button>();
                    
                    if(pPlayerContainer != null)
                    {
                        // Copies the current button's placement, then offsets it. With the
                        // defaults the marker sits 33 units left of the button and 100 units off
                        // it in y.
                        pPlayerContainer.ControlPlacement = mCurrButt.ControlPlacement;
                        pPlayerContainer.ControlPlacement.y += yMod;
                        pPlayerContainer.ControlPlacement.x += xMod;
                    }
                }
            }
        }
        // Progress case: the level has advanced since the last save, so the marker is animated
        // forward.
        if(MapLevel != MapCurrent)///here we turn on the animators to meter the progression to the next level
        { 
            int CurrStage = pGCManger.CurrentStage;
            string LevelScrollName = "Stage_" + CurrStage.ToString();

            Debug.Log("Searchign for component names => " + LevelScrollName);

            GameObject mMapCont = pScrollRoot.transform.Find(LevelScrollName).gameObject;
            
            //assign the location to either the first press => button 1 or the last successufl press
            if(mMapCont)
            {
                UI_Container mCont = mMapCont.GetComponent<UI_Container>();
                if(mCont)
                {
                    mCont.Colour.a = 255.0f;
                }
                //Disable the Lock pop up
                try
                {
                    mMapCont.transform.Find("Lock_Container").GetComponent<UI_Container>().IsVisible = false;
                }catch(System.Exception e)
                {
                    Debug.Log(e);
                }

                pPlayerContainer = null;
                GameObject PlayerCont = mMapCont.transform.Find("PLAYER_Container").gameObject;
                if(PlayerCont)
                {
                    pPlayerContainer = PlayerCont.GetComponent<UI_Container>();
                }
                if(pPlayerContainer == null)
                {
                    Debug.Log("No plaeyr shield in map");
                }
                GameObject mMapButtons = mMapCont.transform.Find("MAP_Container").gameObject;
                if(mMapButtons)
                {

                    //construct the button names
                    string ButtonNameN = "Button_";
                    string ButtonNameC = "Button_";
                    if(MapLevel > 9)
                    {
                        ButtonNameN += (MapLevel.ToString());
                    }
                    else
                    {
                        ButtonNameN += ("0" + MapLevel.ToString());    
                    }
                    if(MapCurrent > 9)
                    {
                        ButtonNameC += (MapCurrent.ToString());
                    }
                    else
                    {
                        ButtonNameC += ("0" + MapCurrent.ToString());    
                    }

                    Debug.Log("Searching for Buttons..." + ButtonNameN + " : " + ButtonNameC);

                    // pMapCurrButt is the button for the saved MapLevel and is where the marker
                    // starts. pMapNextButt, the button for MapCurrent, is the target Update moves
                    // toward.
                    pMapCurrButt = mMapButtons.transform.Find(ButtonNameN).GetComponent<UI_Button>();
                    pMapNextButt = mMapButtons.transform.Find(ButtonNameC).GetComponent<UI_Button>();
                    
                    // Without a marker there is nothing to animate.
                    bAnimate = pPlayerContainer != null;
                    // Update measures the slide from this moment, so its blend starts at 0.
                    StartTime = Time.time;

                    // Writes the zero-based values back, so the manager's MapLevel equals
                    // CurrentLevel. Example: saved 3 and 4 become 4 and 4, so the next enable
                    // takes the static branch.
                    MapLevel = MapCurrent;
                    pGCManger.MapLevel = (MapLevel - 1);
                    pGCManger.CurrentLevel = (MapCurrent - 1);

                    Debug.Log("SAVED _>>>>> " + pGCManger.MapLevel.ToString() + " : " + pGCManger.CurrentLevel.ToString());

                    //save the data out
                    pGCManger.SaveData();

                    if(pPlayerContainer != null)
                    {
                        // The marker starts at the offset position of the saved level's button.
                        pPlayerContainer.ControlPlacement.x = pMapCurrButt.ControlPlacement.x + xMod;
                        pPlayerContainer.ControlPlacement.y = pMapCurrButt.ControlPlacement.y + yMod;
                    }
                }
            }
        }
    }
        
    /// <summary>
    /// Each frame lerps the marker from where it is now toward the offset target, with a blend that
    /// grows with elapsed time, so it eases in. At Speed 0.2 the blend reaches 1 after 5 seconds
    /// and animation stops once it passes 1.
    /// </summary>
    void Update()
    {
        if(bAnimate == true)
        {
            pPlayerContainer.ControlPlacement.x = Mathf.Lerp(pPlayerContainer.ControlPlacement.x, (pMapNextButt.ControlPlacement.x + xMod), (Time.time - StartTime) * Speed);
            pPlayerContainer.ControlPlacement.y = Mathf.Lerp(pPlayerContainer.ControlPlacement.y, (pMapNextButt.ControlPlacement.y + yMod), (Time.time - StartTime) * Speed);
            
            if(((Time.time - StartTime) * Speed) > 1.0f) //and we've reachetd our required time offset than we DONT animate
            {
                bAnimate = false;
            }
        }
    }
}
