/*
 * Holds a price label, a product identifier and a purchase manager field; its Unity callbacks do
 * nothing.
 */
using UnityEngine;


public class GetInAppPrices : MonoBehaviour {

	private InAppPurchases pPurchaseManager;

	public	GameObject	PriceLabel;

	public	string	InAppIdentifier = string.Empty;

	// Use this for initialization
	void OnEnable()
	{
		
      
	}

	void Start () 
	{
		
	}
}
