/*
 * Fills the statistics screen from pGCManager each time it is enabled. Each row object gets its
 * TEXT_Value child label set to one stored figure, with the two time values shown as hours,
 * minutes and seconds.
 */
using UnityEngine;

public class PopulateStats : MonoBehaviour 
{
	public GameObject	BestScore;
	public GameObject	DistCovered;
	public GameObject	TimeSpentDriving;
	public GameObject	BonusPickups;
	public GameObject	FuelPickups;
	public GameObject	TotalCrashes;
	public GameObject	TotalOutOfFuel;
	public GameObject	TotalRefuel;
	public GameObject	TotalRepairs;
	public GameObject	AvgBlocksTrav;
	public GameObject	AvgTimePerLevel;
	public GameObject	AvgScorePerLevel;
	
	GameCenterR8 pGCManager;
	/// <summary>
	/// Formats seconds as hh:mm:ss; for example, 3725.4 gives 01:02:05. Whole days are dropped
	/// because TimeSpan.Hours runs from 0 to 23, so 90000 seconds shows 01:00:00, and the
	/// milliseconds argument has no placeholder.
	/// </summary>
	string	FormatTime(float fTime)
	{
		System.TimeSpan tSpan = System.TimeSpan.FromSeconds(fTime);
		
		Debug.Log(tSpan.ToString());
		return string.Format("{0:D2}:{1:D2}:{2:D2}",tSpan.Hours,tSpan.Minutes,tSpan.Seconds,tSpan.Milliseconds);
	}
	
	void	OnEnable()
	{
		GameObject GCManager = GameObject.FindGameObjectWithTag("GCManager");
		pGCManager = GCManager ? GCManager.GetComponent<GameCenterR8>() : null;
		
		if(!pGCManager)
		{
			Debug.Log("GCManager NOT FOUND in PopulateStats.cs");
			return;
		}
		
		
		// Any exception, such as an unassigned row or a missing TEXT_Value child, is swallowed.
		// Rows set before it keep their new text and the rest keep their old text.
		try
		{
			BestScore.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.BestScore.ToString();
			DistCovered.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.MilesTraveledInTotal.ToString();
			TimeSpentDriving.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= FormatTime(pGCManager.TimePlayed);
			BonusPickups.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.BonusCount.ToString();
			FuelPickups.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.FuelPickups.ToString();
			TotalCrashes.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.TotalCrashes.ToString();
			TotalOutOfFuel.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.TotalOutOfFuel.ToString();
			TotalRefuel.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.TotalRefuels.ToString();
			TotalRepairs.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.TotalRepairs.ToString();
			AvgBlocksTrav.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.AvgMilesTraveledInGame.ToString();
			AvgTimePerLevel.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= FormatTime(pGCManager.AvgTimePerLevel);
			AvgScorePerLevel.transform.Find("TEXT_Value").GetComponent<UI_Label>().Text= pGCManager.AvgScorePerLevel.ToString();
			return;
		}
		catch(System.Exception)
		{
			
		}
		
		
	}
	
	void	Update()
	{
		
	}
}
