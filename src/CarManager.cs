/*
 * Keeps one persistent car manager across scenes and, once saved data is loaded, copies the chosen
 * car and skin from GameCenterR8 and loads that car's paints.
 */
using System;
using UnityEngine;

public class CarManager : MonoBehaviour
{
	public int CarToUse = 1;

	public int CarSkinToUse;

	public AI_CAR[] mCarData;

	public CarData[] mCarInfo;

	public Texture[] mCarPaints;

	private GameCenterR8 pGCManager;

	private void Awake()
	{
		GameObject carManagerObject = GameObject.FindGameObjectWithTag("CarManager");
		// Another object holds the CarManager tag, so this duplicate is destroyed at once.
		if (carManagerObject != base.gameObject)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
		else
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			if (this.pGCManager == null)
			{
				GameObject gcManagerObject = GameObject.FindGameObjectWithTag("GCManager");
				if (gcManagerObject)
				{
					this.pGCManager = gcManagerObject.GetComponent<GameCenterR8>();
					if (this.pGCManager)
					{
						// Until data is loaded the defaults stay and the reference is dropped.
						if (!this.pGCManager.mDataLoaded)
						{
							this.pGCManager = null;
							return;
						}
						this.CarToUse = this.pGCManager.mCarToUse;
						this.CarSkinToUse = this.pGCManager.mCarSkinToUse;
						this.SetSkinsToPickedcar(this.CarToUse);
					}
				}
			}
		}
	}

	public void SetSkinsToPickedcar(int carID = 0)
	{
		// carID indexes mCarInfo, so it must be in range.
		this.mCarPaints = null;
		this.mCarPaints = this.mCarInfo[carID].mCarPaints;
	}

	private void Update()
	{
	}
}
