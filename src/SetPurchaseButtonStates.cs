/*
 * Forces the purchase buttons to repaint: enabling marks the manager's state as changed, and each
 * LateUpdate calls ActivateButtons, which repaints only while that flag is set.
 */
using UnityEngine;

public class SetPurchaseButtonStates : MonoBehaviour {
	
	InAppPurchases	pPurchaseMan;
	
	
	void	OnEnable()
	{
		
		pPurchaseMan = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponent<InAppPurchases>();
		
		if(!pPurchaseMan)
		{
			Debug.Log("No Purchase Manager");
			return;
		}
		
		pPurchaseMan.m_bStateChnaged =true;
	}	
	
	// Update is called once per frame
	void LateUpdate () {
		if(pPurchaseMan)
			pPurchaseMan.ActivateButtons();
	
	}
}
