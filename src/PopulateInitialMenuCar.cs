/*
 * Places the player's selected car in the garage menu when the scene starts. Any earlier MENU_CAR
 * child of the object tagged GARAGE_MENU_CAR is removed, then the menu model of car mCarToUse is
 * instantiated there with a reset local transform. The current car and skin are copied into
 * iNewCar and iNewPaint.
 */
using UnityEngine;

//It loads the initial selected car, and the skin the player wants

public class PopulateInitialMenuCar : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{	
		Debug.Log("Populate Initial Car.");
		
		CarManager carManager  	= GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();		
		GameObject[] existingCars=GameObject.FindGameObjectsWithTag("Car_Menu");
		GameCenterR8 objGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		GameObject objGarageMenu = GameObject.FindGameObjectWithTag("GARAGE_MENU_CAR");
		int iCarUsed = objGCManager.mCarToUse;
		
		// Found by name, so the name set below lets a rerun replace the model rather than stack a
		// second one.
		Transform objExisting = objGarageMenu.transform.Find("MENU_CAR");
		
		if(objExisting!=null)
			DestroyImmediate(objExisting.gameObject);
		
		GameObject nCar=(GameObject)Object.Instantiate(carManager.mCarInfo[iCarUsed].CarMenuModel);
		nCar.name="MENU_CAR";
		
		nCar.transform.parent 			= objGarageMenu.transform;
		nCar.transform.localPosition 	= Vector3.zero;
		nCar.transform.localScale 		= Vector3.one;
		nCar.transform.localRotation 	= Quaternion.identity;
		
		objGCManager.iNewCar=objGCManager.mCarToUse; 
		objGCManager.iNewPaint=objGCManager.mCarSkinToUse;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
