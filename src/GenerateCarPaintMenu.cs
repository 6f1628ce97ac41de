/*
 * Builds the paint list for one car under this object, as rows named Paint_NN with a swatch,
 * price, selected marker and buy panel. GeneratePaintMenu clears the old rows, points the car
 * manager at the car, and then builds one row per mCarPaints entry. Swatches and prices come from
 * the car in iNewCar. Ownership is checked against mCarSkinsBought, whose entries pack car and
 * skin into one number through CodePaint.
 */
using UnityEngine;



public class GenerateCarPaintMenu : MonoBehaviour {

	public GameObject PaintMenuPrefab;
	CarManager pCarManager;
	GameCenterR8 pGCManager;

	// Use this for initialization
	void Start () 
	{
		pCarManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
		pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		// The first build is for the player's car, the one the garage shows first
		// (PopulateInitialMenuCar).
		pGCManager.iNewCar = pGCManager.mCarToUse;
		// iNewCar is set just above so that CodePaint and the swatch and price lookups in
		// MakeButtons use the same car as carID.
		GeneratePaintMenu(pGCManager.iNewCar);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void GeneratePaintMenu(int carID = 0)
	{
		ClearTable();
		// This runs between clearing and building, so MakeButtons reads mCarPaints only after the
		// car manager has been set to this car.
		GetPaintsForCorrectCar(carID);
		MakeButtons();
	}

	void GetPaintsForCorrectCar(int carID)
	{
		pCarManager.SetSkinsToPickedcar(carID);
	}

	public int CodePaint(int skinID)
	{
		// Packs car and skin into one number, so car 3 with skin 7 gives 307. Pairs stay distinct
		// only while skinID is between 0 and 99.
		int package = pGCManager.iNewCar * 100 +  skinID;// automatically encoded

		return package;
	}

	public int DecodePaint(string szPaintCode)
	{
		// The parsed number is returned as is ("307" gives 307) and is not split back into car and
		// skin. Text that does not parse gives -1.
		int tResult = -1;
		
		if(int.TryParse(szPaintCode, out tResult) == false)
		{
			Debug.LogError("Can not decode paint string..");
			return -1;
		}
		
		return tResult;
	}

	void MakeButtons()
	{
		for (int i = 0; i < pCarManager.mCarPaints.Length; i++)
		{
			int rowNumber = i+1;
			GameObject ShopChild = Instantiate(PaintMenuPrefab) as GameObject;
			string paddedNumber = "0";
			
			if (ShopChild)
			{
				if (rowNumber < 10)
					paddedNumber = paddedNumber+rowNumber.ToString();
				else
					paddedNumber = rowNumber.ToString();

				ShopChild.GetComponent<UI_Container>().ControlPlacement.y = i * 155;
				ShopChild.name = "Paint_"+paddedNumber;
				ShopChild.transform.Find("TEXT_Name").GetComponent<UI_Label>().Text = "Paint "+paddedNumber;
				// Swatches and prices use the same index i as mCarPaints, so this car's
				// mCarPaintMenuButtons and mCarPaintCost must be at least that long.
				ShopChild.transform.Find("Image_Paint").GetComponent<UI_Image>().Image = pCarManager.mCarInfo[pGCManager.iNewCar].mCarPaintMenuButtons[i];

				if (i == pCarManager.CarSkinToUse)
				{
					ShopChild.transform.Find("Image_Selected").GetComponent<UI_Image>().IsVisible = true;
				}
				else
				{
					ShopChild.transform.Find("Image_Selected").GetComponent<UI_Image>().IsVisible = false;
				}
				
				GameObject BuyPage =  ShopChild.transform.Find("BUY_Container").gameObject;
				
				if (BuyPage)
				{
					
					BuyPage.transform.Find("TEXT_Soft_Currency").GetComponent<UI_Label>().Text =  pCarManager.mCarInfo[pGCManager.iNewCar].mCarPaintCost[i].ToString(); 
					BuyPage.transform.Find("BUTTON_Purchase").GetComponent<UI_CommonEvents>().Scene = i.ToString();
				}

				int goober = CodePaint(i);
				// A code that is absent from mCarSkinsBought means this paint is not owned for
				// this car, so the buy panel is shown and enabled.
				int foundID = pGCManager.mCarSkinsBought.IndexOf(goober);
				if (foundID == -1)
				{
					ShopChild.transform.Find("BUY_Container").GetComponent<UI_Container>().IsVisible = true;
					ShopChild.transform.Find("BUY_Container").GetComponent<UI_Container>().IsEnabled = true;
				}
				else
				{
					ShopChild.transform.Find("BUY_Container").GetComponent<UI_Container>().IsVisible = false;
					ShopChild.transform.Find("BUY_Container").GetComponent<UI_Container>().IsEnabled = false;
				}
				
				
				ShopChild.transform.Find("Button_paint").GetComponent<UI_CommonEvents>().Scene = i.ToString();

				ShopChild.transform.parent = transform;
			}
		}
	}

	public void ChangeSelectedIcon()
	{
		int rowCount = transform.childCount;
		
		for (int d = 0; d < rowCount; d++)
		{
			int rowNumber = d+1;
			string paddedNumber = "0";
			if (rowNumber < 10)
				paddedNumber = paddedNumber + rowNumber.ToString();
			else
				paddedNumber = rowNumber.ToString();
			
			string strName = "Paint_"+paddedNumber;
			GameObject numChild = transform.Find(strName).gameObject;
			
			if (numChild)
			{  
				if (d == pGCManager.GetTempPaintID())
				{
					numChild.transform.Find("Image_Selected").GetComponent<UI_Image>().IsVisible = true;
				}
				else
				{
					numChild.transform.Find("Image_Selected").GetComponent<UI_Image>().IsVisible = false;
				}
			}
			else
			{
				Debug.Log(strName+" Not FOUND !!!");
			}
		}
	}
	
	void ClearTable()
	{
		int rowCount = transform.childCount;

		// Rows are found by the names MakeButtons gives, from Paint_01 up to the child count. Each
		// is destroyed at once, so rows rebuilt right after with the same names are not mixed up
		// with old ones.
		for (int d = 1; d < rowCount+1; d++)
		{
			string paddedNumber = "0";
			if (d < 10)
				paddedNumber = paddedNumber + d.ToString();
			else
				paddedNumber = d.ToString();
			
			string strName = "Paint_"+paddedNumber;
			GameObject numChild = transform.Find(strName).gameObject;
			
			if (numChild)
			{  
				DestroyImmediate(numChild);
			}
			else
			{
				Debug.Log(strName+" Not FOUND !!!");
			}
		}
	}
}
