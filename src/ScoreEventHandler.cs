/*
 * SetName logs the name and forwards it to subscribers of the static onUserSet event; without
 * subscribers it only logs.
 */
using UnityEngine;

public class ScoreEventHandler : MonoBehaviour
{
	public delegate void UserNameSet(string sName);

	private string sPlayerName;

	public static event ScoreEventHandler.UserNameSet onUserSet;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public static void SetName(string name)
	{
		Debug.Log("Setting user name to " + name);
		if (ScoreEventHandler.onUserSet != null)
		{
			ScoreEventHandler.onUserSet(name);
		}
	}
}
