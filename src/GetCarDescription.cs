/*
 * Shows the description and name of the car in iNewCar. SetNewDesc looks up its labels and both
 * managers on every call, so calling it again refreshes the text after iNewCar changes.
 */
using UnityEngine;

public class GetCarDescription : MonoBehaviour {

	UI_Label pCarText;
	UI_Label pCarName;
	GameObject pTextRoot;

	void Start () 
	{
		SetNewDesc();
	}

	public void SetNewDesc()
	{
		pCarText = transform.Find("TEXT_Info").GetComponent<UI_Label>();
		pCarName = transform.Find("TEXT_TITLE").GetComponent<UI_Label>();

		CarManager pCarManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
		GameCenterR8 pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

		pCarText.Text = pCarManager.mCarInfo[pGCManager.iNewCar].Description;
		pCarName.Text = pCarManager.mCarInfo[pGCManager.iNewCar].CarName;
	}

	void Update () 
	{
	
	}
}
