/*
 * On start, sets this object's mesh texture to a skin from the car manager, after pointing the
 * manager at the chosen car.
 */
using UnityEngine;

public class GetCarSkin : MonoBehaviour {

	void Start () 
	{
		CarManager pCarManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
		GameCenterR8 pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		int pickedID = 0 ,paintID = 0;
		
		// The Garage scene previews the pending pick in iNewCar and iNewPaint, while other scenes
		// use the player's chosen car and skin.
		if (Application.loadedLevelName == "Garage")
		{
			pickedID = pGCManager.iNewCar;
			paintID = pGCManager.iNewPaint;
		}
		else
		{
			pickedID = pGCManager.mCarToUse;
			paintID = pGCManager.mCarSkinToUse;
		}
		
		pCarManager.SetSkinsToPickedcar(pickedID);

		MeshRenderer pMeshRend = GetComponent<MeshRenderer>();
		if (pMeshRend)
		{
			// Renderer.materials gives this renderer its own material copies, so only this mesh
			// gets the new texture.
			pMeshRend.materials[0].mainTexture = pCarManager.mCarPaints[paintID];
		}
		else
		{
			Debug.Log("No Mesh Render");
		}
	}
	

	void Update () 
	{
	
	}
}
