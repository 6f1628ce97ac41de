/*
 * Places a crashed model of the selected car under the object tagged GARAGE_MENU_CAR when the
 * scene starts. Any earlier CAR_CRASHED child is removed first, then the CarCrashMenuModel for
 * mCarToUse is instantiated and parented with zero position, unit scale and no rotation.
 */
using UnityEngine;

public class PopulateInitialMenuCrash : MonoBehaviour 
{
    // Use this for initialization
    void Start() 
    {
        Debug.Log("Populate Initial Car.");

        CarManager carManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
        GameObject[] existingCars = GameObject.FindGameObjectsWithTag("Car_Menu");
        GameCenterR8 objGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
        GameObject objGarageMenu = GameObject.FindGameObjectWithTag("GARAGE_MENU_CAR");
        int iCarUsed = objGCManager.mCarToUse;
		
        // Found by name, so the name set below lets a rerun replace the model rather than stack
        // one.
        Transform objExisting = objGarageMenu.transform.Find("CAR_CRASHED");

        if (objExisting != null)
            DestroyImmediate(objExisting.gameObject);

        GameObject nCar = (GameObject)Object.Instantiate(carManager.mCarInfo[iCarUsed].CarCrashMenuModel);
        nCar.name = "CAR_CRASHED";

        nCar.transform.parent = objGarageMenu.transform;
        nCar.transform.localPosition = Vector3.zero;
        nCar.transform.localScale = Vector3.one;
        nCar.transform.localRotation = Quaternion.identity;
    }

    // Update is called once per frame
    void    Update () 
    {
    }
}
