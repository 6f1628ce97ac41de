/*
 * Builds the car shop list under this object, with one row per car showing its name, picture,
 * price, a selected marker and a buy panel. GenerateCarMenuItems removes the old rows and builds
 * new ones. ChangeSelectedIcon only moves the marker, finding rows by the same padded names.
 * Ownership is read from mCarsBought, which holds car indices.
 */
using UnityEngine;



public class GenerateCarMenu : MonoBehaviour {

	public GameObject CarMenuPrefab;
	CarManager pCarManager;
	GameCenterR8 pGCManager;

	// Use this for initialization
	void Start () 
	{
		// Both managers are found by tag once and cached here, and the menu is built only after
		// both are set.
		pCarManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
		pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		GenerateCarMenuItems();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void GenerateCarMenuItems()
	{

		// Old rows are removed first, so a rebuild does not add a second set of rows with
		// duplicate names.
		ClearTable();
		MakeButtons();
	}

	void MakeButtons()
	{
		for (int i = 0; i < pCarManager.mCarData.Length; i++)
		{
			// Rows are numbered from 1 and padded to two digits, so index 2 becomes SHOP_Car_03
			// and index 11 becomes SHOP_Car_12.
			int rowNumber = i+1;
			GameObject ShopChild = Instantiate(CarMenuPrefab) as GameObject;
			string paddedNumber = "0";

			if (ShopChild)
			{
				if (rowNumber < 10)
					paddedNumber = paddedNumber+rowNumber.ToString();
				else
					paddedNumber = rowNumber.ToString();

				// Rows are stacked 155 units apart, so index 2 sits at y 310.
				ShopChild.GetComponent<UI_Container>().ControlPlacement.y = i * 155;

				ShopChild.name = "SHOP_Car_"+paddedNumber;

				ShopChild.transform.Find("TEXT_Name").GetComponent<UI_Label>().Text = pCarManager.mCarInfo[i].CarName;
				ShopChild.transform.Find("Button_Car").GetComponent<UI_TouchArea>().NormalImage = pCarManager.mCarInfo[i].CarPicture;
				ShopChild.transform.Find("Button_Car").GetComponent<UI_TouchArea>().ActiveImage = pCarManager.mCarInfo[i].CarPicture;

				if (i == pCarManager.CarToUse)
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
					
					BuyPage.transform.Find("TEXT_Soft_Currency").GetComponent<UI_Label>().Text =  pCarManager.mCarInfo[i].Price.ToString();
					BuyPage.transform.Find("BUTTON_Purchase").GetComponent<UI_CommonEvents>().Scene = i.ToString();
				}

				// A car index that is absent from mCarsBought gives -1, meaning the car is not
				// owned, so the buy panel is shown and enabled. Owned cars have it hidden and
				// disabled.
				int foundID = pGCManager.mCarsBought.IndexOf(i);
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
				
					
				
				ShopChild.transform.Find("Button_Car").GetComponent<UI_CommonEvents>().Scene = i.ToString();

				ShopChild.transform.parent = transform;
			}
		}
	}

	void ClearTable()
	{
		Debug.Log("Destroying Parent Root => "+name+" Count => "+transform.childCount.ToString());
		int rowCount = transform.childCount;

		// Rows are looked up by the names MakeButtons gives, from 01 up to the child count.
		// DestroyImmediate removes each one at once, so rows rebuilt right after with the same
		// names are not confused with old ones.
		for (int d = 1; d < rowCount+1; d++)
		{
			string paddedNumber = "0";
			if (d < 10)
				paddedNumber = paddedNumber + d.ToString();
			else
				paddedNumber = d.ToString();

			string strName = "SHOP_Car_"+paddedNumber;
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
			
			string strName = "SHOP_Car_"+paddedNumber;
			GameObject numChild = transform.Find(strName).gameObject;
			
			if (numChild)
			{  
				// The temporary pick is a zero-based index, so SHOP_Car_01 matches ID 0.
				if (d == pGCManager.GetTempCarID())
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


}
