/*
 * Fills the acceleration, deceleration and score modifier labels for the car in iNewCar.
 * UpdateCarStats can be called again to refresh them after the pick changes.
 */
using UnityEngine;

public class GetCarStats : MonoBehaviour {

	public UI_Label pAccelText;
	public UI_Label pDecelText;
	public UI_Label pScoreModify;
	// Use this for initialization
	void Start () 
	{
		UpdateCarStats();
	}
	
	public void UpdateCarStats () 
	{
		GameCenterR8 pGCManager = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		CarManager pCarManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();

		// The modifier is a fraction shown as a percent, so 0.25 becomes "Scr: 25%".
		pScoreModify.Text = string.Format("Scr: {0}%",(pCarManager.mCarInfo[pGCManager.iNewCar].ScoreModifier * 100.0f).ToString());
		pAccelText.Text = string.Format("Accel: {0}",pCarManager.mCarInfo[pGCManager.iNewCar].Acceleration.ToString());
		pDecelText.Text = string.Format("Decel: {0}",pCarManager.mCarInfo[pGCManager.iNewCar].Deceleration.ToString());
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
