/*
 * Keeps one persistent manager that sells add-ons and coin packs for the soft currency held by
 * pGCManager, and records which add-ons are owned. BuyAnInAppItem is the entry point. It rejects
 * owned add-ons, opens the message panel with a busy icon and charges the price through
 * BuyItemWithSoftCredits. PCSuccessMimic then grants the item and saves the owned flags to
 * PlayerPrefs. m_bStateChnaged is a shared dirty flag that ActivateButtons reads and clears when
 * it repaints the add-on buttons.
 */
using UnityEngine;

public class InAppPurchases : MonoBehaviour
{
    GameCenterR8 pGCManager;
    public enum BuyInApp {Autoroute=0,CoDriver,Fuel,Repair,LargeFuelTank,Coin1,Coin2,Coin3};
    /// <summary>
    /// Each value doubles as an index into BuySoftCoin, so this order must match that array; the
    /// three coin packs are values 5 to 7.
    /// </summary>
    public enum BuyInAppActual {INAPP_AUTOROUTE=0,INAPP_CODRIVER,INAPP_FUEL,INAPP_REPAIR,INAPP_LARGEFUELTANK
        ,INAPP_COIN_1,INAPP_COIN_2,INAPP_COIN_3}
    public bool DEBUGMODE=true;
    bool _BPlayerCanMakePayments;
    /// <summary>
    /// Soft-currency price per item, indexed by the BuyInAppActual value: INAPP_AUTOROUTE (0) costs
    /// 600, INAPP_CODRIVER (1) and INAPP_FUEL (2) cost 300, and the other five cost 500.
    /// </summary>
    public int[] BuySoftCoin = {600,300,300,500,500,500,500,500};
    /// <summary>
    /// Coins granted by INAPP_COIN_1, _2 and _3, read by PCSuccessMimic at indices 0 to 2.
    /// </summary>
    public int	[] BagsOfCoins = {100,250,500};

    public GameObject		PurchaseMenu;
    
    /// <summary>
    /// Only these five add-on flags are loaded from and saved to PlayerPrefs; the three coin flags
    /// below are not stored.
    /// </summary>
    public bool m_bExtraLargeFuelTank;
    public bool m_bAutoRoute;
    public bool m_bCoDriver;
    public bool m_bFuelContinue;
    public bool m_bRepair;
    public bool m_bCoin1;
    public bool m_bCoin2;
    public bool m_bCoin3;
    
    /// <summary>
    /// Set by Start, by every case of PCSuccessMimic, by ClearAllPurchases and by
    /// SetPurchaseButtonStates on enable; ActivateButtons repaints only while it is true and then
    /// clears it.
    /// </summary>
    public bool m_bStateChnaged;
    
    void OnEnable ()
    {
    }
    void OnDisable ()
    {
    }
    
    /// <summary>
    /// While PurchaseMenu is null, searches each frame for the MENU_MSG child of the object tagged
    /// MAIN_UI, so this persistent object picks up a panel from a scene loaded later.
    /// </summary>
    void LateUpdate ()
    {
        if(PurchaseMenu==null)
        {
            GameObject objMainUI = GameObject.FindGameObjectWithTag("MAIN_UI");
            if(objMainUI)
                PurchaseMenu = objMainUI.gameObject.transform.Find("MENU_MSG").gameObject;
            if(!PurchaseMenu)
                return;
        }
    }

    // Use this for initialization
    GameObject pADDONS;
    void    Start ()
    {
        GameObject objManager = GameObject.FindGameObjectWithTag("InAppPurchaseManager");
        
        // When another object carrying this tag exists, any instance that is not the one the
        // lookup returns destroys itself at once, so a single manager survives scene loads through
        // DontDestroyOnLoad.
        if(objManager!=this.gameObject)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);

        m_bStateChnaged = true;
        
       pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
        
        if(!pGCManager)
            Debug.Log("GCManager not found!!");
        
        LoadSaveData();
        
        Debug.Log("Starting InAppPurchases.cs in iOS mode...");
        
        if(Application.internetReachability==NetworkReachability.NotReachable)
        {
            return;	
        }
    }

    /// <summary>
    /// Writes the title and message into TEXT_Name and TEXT_Description under MENU_ADDONS. Returns
    /// false if the panel is inactive or a label is missing, but returns true when MENU_ADDONS
    /// itself is not found.
    /// </summary>
    bool    SetTitleAndMessage (string szTitle, string szMessage)
    {
        Debug.Log("NERDS => " + PurchaseMenu.ToString() + " : " + PurchaseMenu.activeSelf.ToString());
        if(PurchaseMenu == null || !PurchaseMenu.activeSelf)
            return false;

        // Caches MENU_ADDONS for the busy-icon helpers, which read pADDONS without looking it up
        // and so depend on this having run first.
        pADDONS = PurchaseMenu.transform.FindChild("MENU_ADDONS").gameObject;       

        if(pADDONS)
        {
            UI_Label pName = pADDONS.transform.Find("TEXT_Name").GetComponent<UI_Label>();

            if(pName)
            {
                pName.Text = szTitle;
            }
            else
            {
                Debug.Log("not found Name String");
                return false;
            }
            UI_Label pDes  = pADDONS.transform.FindChild("TEXT_Description").GetComponent<UI_Label>();

            if(pDes)
            {
                pDes.Text = szMessage;
            }
            else
            {
                Debug.Log("Not Found Message..");
                return false;
            }
        }
        else
            Debug.Log("Not Found");
        return true;
    }

    /// <summary>
    /// Unlike UpdateMessagePanel, this activates the whole hierarchy before writing, because
    /// SetTitleAndMessage writes nothing into an inactive panel.
    /// </summary>
    bool    ShowMessagePanel (string szTitle, string szMessage)
    {
        if(PurchaseMenu == null)
        {
            Debug.Log("There is no Message panel -> InAppPurchases.cs");
            return false;
        }

        SetActiveRecurse(PurchaseMenu,true);   //1st we need to activate it

        if(! SetTitleAndMessage(szTitle,szMessage))
        {
            Debug.Log("Message box was nto updated!!");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets the object and every descendant to the given state. Children with children of their own
    /// are handled by recursion, and leaf children by the SetActive call after it, so nested
    /// objects that were switched off separately are switched too.
    /// </summary>
    public void SetActiveRecurse(GameObject ToggleGameObject, bool state) 
    {
        ToggleGameObject.SetActive(state);
        foreach (Transform child in ToggleGameObject.transform) 
        {
            if(child.transform.childCount >0)
                SetActiveRecurse(child.gameObject, state);

          child.gameObject.SetActive(state);
        }
    }



    /// <summary>
    /// Changes the text of a panel that is already open, without activating it; if the panel is
    /// closed, the text is left as it was and a log line is written.
    /// </summary>
    void    UpdateMessagePanel (string szTitle, string szMessage)
    {
        if(PurchaseMenu == null)
        {
            Debug.Log("There is no Message panel -> InAppPurchases.cs");
            return;
        }

        if(! SetTitleAndMessage(szTitle,szMessage))
        {
            Debug.Log("Message box was nto updated!!");
        }
    }

    /// <summary>
    /// Plays the ICON_Wait animation and shows its image. The icon is found through pADDONS.
    /// </summary>
    bool StartMessagePanelBusyIcon()
    {
        if(PurchaseMenu == null)
        {
            Debug.Log("There is no Message panel -> InAppPurchases.cs");
            return false;
        }
        GameObject pIcon = pADDONS.transform.FindChild("ICON_Wait").gameObject;

        if(! pIcon)
            return false;
        Animation pAnim = pIcon.GetComponentInChildren<Animation>();

        if(pAnim)
            pAnim.Play();

        pIcon.GetComponent<UI_Image>().IsVisible = true;
        return true;
    }
    bool StopMessagePanelBusyIcon()
    {
        if(PurchaseMenu == null)
        {
            Debug.Log("There is no Message panel -> InAppPurchases.cs");
            return false;
        }
        GameObject pIcon = pADDONS.transform.FindChild("ICON_Wait").gameObject;
        
        if(! pIcon)
            return false;
        
        Animation pAnim = pIcon.GetComponentInChildren<Animation>();
        
        if(pAnim)
           pAnim.Stop();
        
        pIcon.GetComponent<UI_Image>().IsVisible = false;
        return true;
    }

    /// <summary>
    /// Returns true when the owned flag for pItem is set, so callers read true as already bought.
    /// Coin packs fall to the default and return false, so they can be bought again and again.
    /// </summary>
    bool    CheckWeHaveNotAlreadyPurchased (BuyInAppActual pItem)
    {
        switch(pItem)
        {
        case BuyInAppActual.INAPP_LARGEFUELTANK: if(m_bExtraLargeFuelTank) return true; return false;
        case BuyInAppActual.INAPP_AUTOROUTE:	 if(m_bAutoRoute) return true; return false;
        case BuyInAppActual.INAPP_CODRIVER:	 if(m_bCoDriver) return true; return false;
        case BuyInAppActual.INAPP_FUEL:		 if(m_bFuelContinue) return true; return false;
        case BuyInAppActual.INAPP_REPAIR:	 if(m_bRepair) return true; return false;
        default: return false; 
        }


    }
    /// <summary>
    /// Charges BuySoftCoin[(int)pItem] and grants the item. For example, INAPP_FUEL (2) costs 300:
    /// with 450 credits the balance drops to 150, is saved and the item is granted; with 250
    /// nothing changes and false is returned.
    /// </summary>
    bool    BuyItemWithSoftCredits (BuyInAppActual pItem)
    {
        if(pGCManager !=null)
        {
            Debug.Log("Buying with credit" + (int)pItem);

            int iCost = BuySoftCoin[(int)pItem];
            Debug.Log("Soft Current Limit => " + iCost + " : "+ pGCManager.SoftCurrency);
            if(pGCManager.SoftCurrency >= iCost)
            {
                pGCManager.SoftCurrency-=iCost;

                pGCManager.SaveData();
                PCSuccessMimic(pItem);

                GameObject pSoftLabel = GameObject.FindGameObjectWithTag("SOFTCURRENCY_LABEL");

                if(pSoftLabel)
                    pSoftLabel.GetComponent<GetCurrentSoftCoinage>().UpdateSoftCurrencyValue();
                return true;
            }
            return false;
        }
        Debug.Log("No pGCManager");
        return false;
    }

    /// <summary>
    /// Re-finds pGCManager if it is missing, and refuses owned add-ons with an already-purchased
    /// message. Otherwise it shows progress, tries the soft-currency purchase and reports the
    /// result; returns true only when the item was paid for and granted.
    /// </summary>
    public  bool BuyAnInAppItem (BuyInAppActual pItem)
    {
        if(pGCManager == null)
        {
            pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
            
            if(!pGCManager)
                Debug.Log("GCManager not found!!");
        }


        if(CheckWeHaveNotAlreadyPurchased(pItem))
        {
            ShowMessagePanel("Already Purchased...","Item has already been purchased");
            StopMessagePanelBusyIcon();
            return false;
        }
        
        // The panel is shown before the busy icon starts because showing it caches pADDONS, which
        // the icon helpers need.
        ShowMessagePanel("Purchasing...","Begining purchase...");
        StartMessagePanelBusyIcon();

        if(BuyItemWithSoftCredits(pItem))
        {
            UpdateMessagePanel("Soft Success","Purchase Succesfull ");
            StopMessagePanelBusyIcon();           
            return true;
        }

        UpdateMessagePanel("Failed","Purchase Failed ");
        StopMessagePanelBusyIcon();

        return false;
    }

    /// <summary>
    /// A missing key reads as 0, so on a first run every add-on starts unowned; any non-zero stored
    /// value reads as true.
    /// </summary>
    void LoadSaveData ()
    {
        m_bExtraLargeFuelTank =
            System.Convert.ToBoolean(PlayerPrefs.GetInt("SaveELFT",0));
        m_bAutoRoute 
            = System.Convert.ToBoolean(PlayerPrefs.GetInt("SaveAR",0));

        m_bCoDriver	
            = System.Convert.ToBoolean(PlayerPrefs.GetInt("SaveCODR",0));

        m_bRepair
            =System.Convert.ToBoolean(PlayerPrefs.GetInt("SaveRPR",0));

        m_bFuelContinue	
            =System.Convert.ToBoolean(PlayerPrefs.GetInt("SaveFC",0));
    }

    /// <summary>
    /// Stores each flag as 1 or 0 under the same keys that LoadSaveData reads, so the key names
    /// must stay in step between the two methods.
    /// </summary>
    void SaveSaveData ()
    {
        PlayerPrefs.SetInt("SaveELFT",(int)System.Convert.ToInt32(m_bExtraLargeFuelTank));
        PlayerPrefs.SetInt("SaveAR",(int)System.Convert.ToInt32(m_bAutoRoute));
        PlayerPrefs.SetInt("SaveCODR",(int)System.Convert.ToInt32(m_bCoDriver));
        PlayerPrefs.SetInt("SaveRPR",(int)System.Convert.ToInt32(m_bRepair));
        PlayerPrefs.SetInt("SaveFC",(int)System.Convert.ToInt32(m_bFuelContinue));
    }

    /// <summary>
    /// Add-ons set their owned flag; coin packs pass their BagsOfCoins amount to
    /// pGCManager.PurchaseCoins, for example 250 for INAPP_COIN_2. Afterwards the soft-currency
    /// label is refreshed and the five add-on flags are saved.
    /// </summary>
    void    PCSuccessMimic (BuyInAppActual pItem)
    {
        switch(pItem)
        {
        case    BuyInAppActual.INAPP_AUTOROUTE:	
            m_bStateChnaged=true;
            m_bAutoRoute= true;
            break;

        case BuyInAppActual.INAPP_CODRIVER:		
            m_bStateChnaged=true;
            m_bCoDriver	=true;
            break;
        case BuyInAppActual.INAPP_FUEL:			
            m_bStateChnaged=true;
            m_bFuelContinue=true;
            break;
        case BuyInAppActual.INAPP_REPAIR:		
            m_bStateChnaged=true;
            m_bRepair=true;
            break;

        case BuyInAppActual.INAPP_LARGEFUELTANK:
            m_bStateChnaged=true;
            m_bExtraLargeFuelTank=true;
            break;
        case BuyInAppActual.INAPP_COIN_1:
            m_bStateChnaged=true;
            pGCManager.PurchaseCoins(BagsOfCoins[0]);
            break;
        case BuyInAppActual.INAPP_COIN_2:
            m_bStateChnaged=true;
            pGCManager.PurchaseCoins(BagsOfCoins[1]);
            break;
        case BuyInAppActual.INAPP_COIN_3:
            m_bStateChnaged=true;
            pGCManager.PurchaseCoins(BagsOfCoins[2]);
            break;
        }

        GameObject pSoftLabel = GameObject.FindGameObjectWithTag("SOFTCURRENCY_LABEL");

        if(pSoftLabel)
            pSoftLabel.GetComponent<GetCurrentSoftCoinage>().UpdateSoftCurrencyValue();
        SaveSaveData();
    }

    public void DebugState ()
    {
        Debug.Log("INAPP_AUTOROUTE\t\t\t: " + m_bAutoRoute );
        Debug.Log("INAPP_CODRIVER  \t\t: " + m_bCoDriver);
        Debug.Log("INAPP_FUEL  \t\t\t: " + m_bFuelContinue);
        Debug.Log("INAPP_REPAIR    \t\t: " + m_bRepair);
        Debug.Log("INAPP_LARGEFUELTANK \t: " + m_bExtraLargeFuelTank);
        Debug.Log("INAPP_COIN1\t\t\t \t: " + m_bCoin1);
        Debug.Log("INAPP_COIN2\t\t\t \t: " + m_bCoin2);
        Debug.Log("INAPP_COIN3\t\t\t \t: " + m_bCoin3);
    }

    /// <summary>
    /// Resets the large fuel tank, auto-route and co-driver flags, writes all five flags back and
    /// marks the buttons for a repaint.
    /// </summary>
    public void		ClearAllPurchases()
    {
        m_bExtraLargeFuelTank=false;
        m_bAutoRoute 	= false;
        m_bCoDriver=false;
        SaveSaveData();
        m_bStateChnaged=true;
    }

    /// <summary>
    /// When state is true, shows the children tagged IMG_ON and hides those tagged IMG_OFF, and the
    /// reverse when false; a null button is skipped and children with other tags are left alone.
    /// </summary>
    void SetButtonImages (GameObject pButton, bool state)
    {
        if(pButton)
        {
            if(state)
            {
                foreach(Transform child in pButton.transform)
                {
                    if(child.gameObject.tag=="IMG_ON")
                        child.gameObject.GetComponent<UI_Image>().IsVisible=true;
                    if(child.gameObject.tag=="IMG_OFF")
                        child.gameObject.GetComponent<UI_Image>().IsVisible=false;
                }
            }
            else
            {
                foreach(Transform child in pButton.transform)
                {
                    if(child.gameObject.tag=="IMG_ON")
                        child.gameObject.GetComponent<UI_Image>().IsVisible=false;
                    if(child.gameObject.tag=="IMG_OFF")
                        child.gameObject.GetComponent<UI_Image>().IsVisible=true;
                }		
            }
        }
    }

    /// <summary>
    /// Repaints the five add-on buttons at most once per change, because it returns at once while
    /// the dirty flag is clear. Buttons missing from the current scene come back null and are
    /// skipped by SetButtonImages.
    /// </summary>
    public void		ActivateButtons ()
    {	
        if(!m_bStateChnaged)
            return;

        GameObject pLargeFuel= GameObject.FindGameObjectWithTag("BUTTON_LARGEFUEL");
        SetButtonImages(pLargeFuel,m_bExtraLargeFuelTank);

        pLargeFuel= GameObject.FindGameObjectWithTag("BUTTON_CODRIVER");
        SetButtonImages(pLargeFuel,m_bCoDriver);

        pLargeFuel= GameObject.FindGameObjectWithTag("BUTTON_ROUTE");
        SetButtonImages(pLargeFuel,m_bAutoRoute);

        pLargeFuel= GameObject.FindGameObjectWithTag("BUTTON_FUELCONT");
        SetButtonImages(pLargeFuel,m_bFuelContinue);

        pLargeFuel= GameObject.FindGameObjectWithTag("BUTTON_REPAIR");
        SetButtonImages(pLargeFuel,m_bRepair);
        m_bStateChnaged=false;	
    }
}
