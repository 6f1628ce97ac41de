/*
 * Destroys the "Music_Title" object, if found, whenever this component is enabled.
 */
using UnityEngine;

public class KillTitleMusic : MonoBehaviour {
	
	GameObject GameMusic;
	
	void OnEnable()
	{
		GameMusic = GameObject.Find("Music_Title");
		
		if(GameMusic)
			DestroyImmediate(GameMusic);
		
	}
}
