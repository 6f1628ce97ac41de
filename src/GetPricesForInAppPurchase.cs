/*
 * Shows the soft-coin price of one purchase type, and shows or hides its buy button depending on
 * whether the player's balance covers that price. Start finds the purchase manager and the
 * GCManager data by tag. Update runs the check once per enable, after both references are set.
 */
using UnityEngine;


public class GetPricesForInAppPurchase : MonoBehaviour {

	public	UI_Label	SoftPriceLabel;
	public	UI_Label	HardPriceLabel;

	private InAppPurchases pPurchaseManager;
	
	private GameCenterR8 pGCData;
	
	/// <summary>
	/// Index into InAppPurchases.BuySoftCoin that selects this item's price.
	/// </summary>
	public	InAppPurchases.BuyInAppActual	purchaseType;


	private bool bDoOnce = false;

	public	bool	SetCointIconOn = true;
	// Use this for initialization
	void Start () 
	{
		
		bDoOnce = false;
		
		pPurchaseManager = GameObject.FindGameObjectWithTag("InAppPurchaseManager").GetComponent<InAppPurchases>();
		
		pGCData = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		
		
	}


	/// <summary>
	/// Clearing the flag re-runs the price check each time the object is enabled, so the display
	/// reflects a changed balance.
	/// </summary>
	void OnEnable()
	{

		bDoOnce = false;
	}

	
	
	// Update is called once per frame
	void Update () 
	{
		
		if(pPurchaseManager!=null&&pGCData!=null)
		{
		
			if(!bDoOnce)
			{
				bDoOnce = true;
		
				int PurchasePrice = pPurchaseManager.BuySoftCoin[(int)purchaseType];
				
				
				
				SoftPriceLabel.Text = "---";
				
				if(pGCData.SoftCurrency>=PurchasePrice)
				{
		
					SoftPriceLabel.Text  = PurchasePrice.ToString();
					
					// Shows and enables the buy button again once the balance covers the price.
					GameObject BuyObject = transform.Find("BUTTON_Purchase").gameObject;
					if(BuyObject)
					{
						BuyObject.GetComponent<UI_ToggleButton>().IsVisible = true;
						BuyObject.GetComponent<UI_ToggleButton>().IsEnabled = true;
					}
					
					Debug.Log(transform.gameObject.activeSelf+" "+transform.gameObject.name);
			
					// When one label serves as both soft and hard label, the price stays on it;
					// otherwise the hard label is blanked.
					if(SoftPriceLabel==HardPriceLabel)
					{
						HardPriceLabel.Text = SoftPriceLabel.Text;
					}
					else
					{
						HardPriceLabel.Text = string.Empty;
					}
			
					
					if(SetCointIconOn)
					{
						GameObject MenuObject = transform.Find("MENU_ADDONS").gameObject;
						if(MenuObject)
						{
							Debug.Log("MENU _> "+MenuObject.name);
						
							GameObject IconCoin = MenuObject.transform.Find("Icon_Coin").gameObject;
							
							if(IconCoin)
							{
								IconCoin.GetComponent<UI_Image>().IsVisible = true;
							}
							
						}
					}	
				}
				else
				{
					// Balance below price, for example 50 coins against a price of 80: the button
					// is hidden and disabled, and a separate soft label keeps the --- set above.
					GameObject BuyObject = transform.Find("BUTTON_Purchase").gameObject;
					
					if(BuyObject)
					{
						BuyObject.GetComponent<UI_ToggleButton>().IsVisible = false;
						BuyObject.GetComponent<UI_ToggleButton>().IsEnabled = false;
					}
					
					
					if(SoftPriceLabel==HardPriceLabel)
					{
						SoftPriceLabel.Text  = string.Empty;
					}
					else
					{
						HardPriceLabel.Text = string.Empty;
					}

					
					
					
				}
			}
		}
			
	}
}
