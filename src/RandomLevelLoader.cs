/*
 * Keeps this object across scenes and loads one scene picked at random from LevelArray, which must
 * hold at least one name.
 */
using UnityEngine;

public class RandomLevelLoader : MonoBehaviour 
{
	public string[] 	LevelArray;
	public bool			ActivateDemoMode = true;
	void Start () 
	{
		DontDestroyOnLoad(this);
		int iPickLevel = Random.Range(0, LevelArray.Length);
		Debug.Log("N levels =" + LevelArray.Length + ":" + iPickLevel);
		Application.LoadLevel(LevelArray[iPickLevel]);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
