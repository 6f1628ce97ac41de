/*
 * After each frame's updates, the car tagged AI_CAR decides which menu button is usable. A crash
 * enables the repair button at full alpha and greys out the fuel button at alpha 0.25. Running out
 * of fuel does the reverse. Crash is checked first, so it wins when both are true. When neither is
 * true, the buttons keep their last state.
 */
using UnityEngine;

public class DeactivateIfNotNeeded : MonoBehaviour {

	public GameObject RepairButton;
	public GameObject FuelButton;
	
	AI_CAR pToCar;
	// Use this for initialization
	
	void Start () {
	
		if (!RepairButton || !FuelButton) {
			Debug.Log ("Menu buttons are not linked");
		}	
		
		GameObject pToCarObj = GameObject.FindGameObjectWithTag ("AI_CAR");
		if (pToCarObj) {
			pToCar = pToCarObj.GetComponent<AI_CAR>();
		} else {
			Debug.Log ("No AI Car");
		}
	}
	
	void LateUpdate()
	{
		// Without a car found in Start, the buttons are never changed.
		if (!pToCar) {
			return;
		}
		if (pToCar.Crashed) {
			RepairButton.GetComponent<UI_Container>().IsEnabled = true;
			RepairButton.GetComponent<UI_Container>().Colour.a = 1.0f;
			
			FuelButton.GetComponent<UI_Container>().IsEnabled = false;
			FuelButton.GetComponent<UI_Container>().Colour.a = 0.25f;
		} else if (pToCar.OutOfFuel){
			FuelButton.GetComponent<UI_Container>().IsEnabled = true;
			FuelButton.GetComponent<UI_Container>().Colour.a = 1.0f;
			
			RepairButton.GetComponent<UI_Container>().IsEnabled = false;
			RepairButton.GetComponent<UI_Container>().Colour.a = 0.25f;
		}		
	}
	
		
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
}
