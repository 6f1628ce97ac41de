/*
 * On start, shows the bonus score threshold and coin award, adds the coins to the soft currency
 * and saves, once each time this component starts.
 */
using UnityEngine;

public class GetBonusValue : MonoBehaviour {

	public UI_Label pBonusText;

	void Start () 
	{
		GameCenterR8 pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();

		pBonusText.Text = string.Format("REACHING {0} SCORE, YOU'RE AWARDED {1} RACER 8 COINS", pGCManager.iBonusLevel, pGCManager.iBonusCoins);

		pGCManager.SoftCurrency = pGCManager.SoftCurrency + pGCManager.iBonusCoins;
		pGCManager.SaveData();
	}
	

	void Update () 
	{
	
	}
}
