/*
 * Shows the continue button only when the shop is visible, no message or shop panel is open, and
 * the in-app manager offers the continue that PurchaseMode selects while the board's car is in the
 * matching state: crashed for repair, out of fuel for fuel. OnEnable hides the button and finds
 * the manager and board by tag. LateUpdate re-checks these conditions every frame, after other
 * scripts have updated, and hides the button whenever any of them fails.
 */
using UnityEngine;

public class ConfigurePurchases : MonoBehaviour {
	public GameObject ContinueButton;
	public GameObject MessagePanel;
	public GameObject ShopPanel;
	public GameObject ShopObject;

	public InAppPurchases.BuyInAppActual PurchaseMode;

	InAppPurchases pInAppManager;
	RacerBoard pRacerBoard;

	/// <summary>
	/// Sets the object and every descendant to the same flag, so children that were switched off
	/// themselves also change.
	/// </summary>
	void SetActiveRecurse(GameObject ToggleGameObject,bool state)
	{
		ToggleGameObject.SetActive(state);
		foreach (Transform tform in ToggleGameObject.transform)
		{
			if (tform.transform.childCount > 0)
			{
				SetActiveRecurse(tform.gameObject,state);
			}
			tform.gameObject.SetActive (state);
		}
	}
	// Use this for initialization
	void OnEnable () {
		
		if (ContinueButton != null) {
			SetActiveRecurse(ContinueButton,false);
		}
		GameObject tInAppMobj = GameObject.FindGameObjectWithTag("InAppPurchaseManager");
		pInAppManager =  tInAppMobj != null ? tInAppMobj.GetComponent<InAppPurchases> () : null;
		if (!pInAppManager) {
			Debug.Log("In App Manager Not Found !!! Panic");
			return;
		}
		GameObject tRacerBoardMobj = GameObject.FindGameObjectWithTag ("GameBoard");
		pRacerBoard = tRacerBoardMobj.GetComponent<RacerBoard>();
		
		if (!pRacerBoard) {
			Debug.Log("Racer Board Not Found - Configure Purchases.cs");
			return;
		}
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	void LateUpdate () {
		
		// A hidden shop hides the button before any other check, even when the manager was not
		// found.
		if (!ShopObject.activeSelf) {
			SetActiveRecurse(ContinueButton,false);
			return;
		}
		if (pInAppManager) {
			if (MessagePanel.activeSelf || ShopPanel.activeSelf) {
				SetActiveRecurse(ContinueButton,false);
				return;
			}
			// When neither continue is on offer, a visible button is hidden and the frame ends
			// here.
			if (!pInAppManager.m_bRepair && !pInAppManager.m_bFuelContinue) {
				if (ContinueButton.activeSelf) {
					SetActiveRecurse(ContinueButton,false);
					return;
				}
			}
		}
		if (pInAppManager && !MessagePanel.activeSelf && !ShopPanel.activeSelf) {
			switch (PurchaseMode) {
					
			case InAppPurchases.BuyInAppActual.INAPP_REPAIR:
				
				if (pInAppManager.m_bRepair && pRacerBoard.Car.Crashed) {
					SetActiveRecurse (ContinueButton, true);
				}
				break;
			case InAppPurchases.BuyInAppActual.INAPP_FUEL:
				if (pInAppManager.m_bFuelContinue && pRacerBoard.Car.OutOfFuel) {
					SetActiveRecurse (ContinueButton, true);
				}
				break;
			}
				
		} else {
			// Only the root is switched off here; its children keep their own flags.
			ContinueButton.SetActive(false);
		}
	}
}
