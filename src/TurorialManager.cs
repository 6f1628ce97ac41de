/*
 * Shows one-time tutorial popups during a run. LateUpdate watches the RacerBoard tagged
 * "GameBoard" and its Car for checkpoints, level end, bonus pickups, refuelling, crashes, running
 * out of fuel and hazards. When a still-set Tutorial flag's event is seen, the flag is cleared and
 * ShowTutorial starts a delayed coroutine. That coroutine fills the popup for the event's index
 * and pauses the board. TurnOffHint later closes the popup state and starts a cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TurorialManager : MonoBehaviour
{
	/// <summary>
	/// Seconds between spotting an event and showing its popup.
	/// </summary>
	public float DelayPopupTime = 2.25f;
	public float WaitBetweenPopup = 5.0f;
	/// <summary>
	/// Seconds after Start before the hazard tip may appear.
	/// </summary>
	public float DelayHazard = 30.0f;
	public GameObject PopupWindow;
	/// <summary>
	/// Indexed by ShowTutorial's ID from 0 to 9, as is TutorialImage, so each needs at least ten
	/// entries.
	/// </summary>
	public string[] TutorialText;
	public Texture2D[] TutorialImage;
	public bool TutorialCheckPoint;
    public bool TutorialEndPoint;
    public bool TutorialMultipler;
    public bool TutorialPoints;
    public bool TutorialCoins;
    public bool TutorialSlowdown;
    public bool TutorialFuel;
    public bool TutorialCrashed;
    public bool TutorialOutOfFuel;
    public bool TutorialHazard;
	
	private RacerBoard pBoard;
	private bool m_bPopupEnabled;
	private float m_fGameTimeStart;
	private float m_fDelay = 5.0f;
	private int m_iMenAtWorkCnt;
	/// <summary>
	/// Earliest Time.time at which LateUpdate checks events again. It starts at 0, so the first
	/// event isn't held back.
	/// </summary>
	private float m_fTimeSinceLastPopup;
	

	// Use this for initialization
	void Start ()
	{
		pBoard = GameObject.FindGameObjectWithTag("GameBoard").GetComponent<RacerBoard>();
		m_fGameTimeStart = Time.time;
	}
	
	public void TurnOffHint()
	{
		m_bPopupEnabled = false;
		// Dismissing at t=40 with WaitBetweenPopup 5 means no events are checked before t=45.
		m_fTimeSinceLastPopup = Time.time + WaitBetweenPopup;

	}
	
	public void TurnOffTutorialManager()
	{
		m_bPopupEnabled = true;
		SetActiveRecurse(PopupWindow, false);
		this.gameObject.SetActive(false);
		
	}
	
	void LateUpdate()
	{
		// Nothing is checked until the car is driving, or while a popup is up and the board is
		// paused.
		if(pBoard.Car.Drive == false) return;
		if(m_bPopupEnabled == true && pBoard.Paused == true) return;
		if(Time.time < m_fTimeSinceLastPopup) return;

		// Each flag is cleared as it fires, so each tip shows once. Several events in the same
		// frame can each start their own coroutine.
		if(pBoard.mFlagActive == true && pBoard.Flag1 == false && TutorialCheckPoint == true)
        {
            TutorialCheckPoint = false;
            ShowTutorial(0);
        }

        if (pBoard.mLevelEndPending == true && TutorialEndPoint == true)
        {
            TutorialEndPoint = false;
            ShowTutorial(1);
        }


        if (pBoard.mActiveBonusPrefab != null)
        {
            // The boost type comes from substrings of the active prefab's name, so renaming
            // prefabs changes which tip fires.
            string NameOfBoost = pBoard.mActiveBonusPrefab.name;

            // Multiplier X2
            if (NameOfBoost.Contains("Multiplier") == true && TutorialMultipler == true)
            {
                TutorialMultipler = false;
                ShowTutorial(2);
            }

            // Points Boost
            if ((NameOfBoost.Contains("+500") == true || NameOfBoost.Contains("+250") == true || NameOfBoost.Contains("+100") == true) && TutorialPoints == true)
            {
                TutorialPoints = false;
                ShowTutorial(3);
            }

            // Coins
            if (NameOfBoost.Contains("5coin") == true && TutorialCoins == true)
            {
                TutorialCoins = false;
                ShowTutorial(4);
            }

            // Slowdown
            if (NameOfBoost.Contains("slowdown") == true && TutorialSlowdown == true)
            {
                TutorialSlowdown = false;
                ShowTutorial(5);
            }
        }

        // Fuel
        if (pBoard.mActiveRefuelPrefab != null && TutorialFuel == true)
        {
            TutorialFuel = false;
            ShowTutorial(6);
        }


        // Hitting a pole
        if (pBoard.Car.Crashed == true && TutorialCrashed == true)
        {
            TutorialCrashed = false;
            ShowTutorial(7);
        }

        // OutOfFuel
        if (pBoard.Car.OutOfFuel == true && TutorialOutOfFuel == true)
        {
            TutorialOutOfFuel = false;
            ShowTutorial(8);
        }


        // hazard
        if (pBoard.mActiveWarningPrefab != null && TutorialHazard == true && Time.time > m_fGameTimeStart + DelayHazard)
        {
            TutorialHazard = false;
            ShowTutorial(9);
        }
	}
	
	void ShowTutorial(int ID)
	{
		StartCoroutine(WaitAWhile(DelayPopupTime, ID));
	}
	
	IEnumerator WaitAWhile(float waitTime, int ID)
    {
		yield return new WaitForSeconds(waitTime);
		// If the car crashed during the delay, the popup is skipped, and since its flag was
		// already cleared that tip won't show again.
		if(pBoard.Car.Crashed == false)
		{
			m_bPopupEnabled = true;
			// The popup must be activated before the tag lookups below, because
			// FindGameObjectWithTag only finds active objects.
			SetActiveRecurse(PopupWindow, true);
			UI_Label pText = GameObject.FindGameObjectWithTag("TUTORIAL_HINT").GetComponent<UI_Label>();
			pText.Text = TutorialText[ID];
			
			UI_Image pImg = GameObject.FindGameObjectWithTag("TUTORIAL_IMG").GetComponent<UI_Image>();
			pImg.Image = TutorialImage[ID];
			
			// Together with m_bPopupEnabled, the pause makes LateUpdate return early until
			// TurnOffHint is called.
			pBoard.Paused = true;
		}
    }
    
 	void SetActiveRecurse(GameObject ToggleGameObject, bool state)
    {
        ToggleGameObject.SetActive(state);
 
        foreach (Transform tran in ToggleGameObject.transform)
        {
            if (tran.transform.childCount > 0)
            {
                SetActiveRecurse(tran.gameObject, state);
            }
 
            tran.gameObject.SetActive(state);
        }
    }
}
