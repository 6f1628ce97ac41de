/*
 * Keeps SFX and music volumes, stored as 0–100, in step between PlayerPrefs and two drag sliders
 * whose Value is a 0–1 fraction. Enabling loads the saved volumes into the sliders, each
 * LateUpdate reads the sliders back, and disabling writes the values out.
 */
using UnityEngine;

public class GlobalSettings : MonoBehaviour {
	
	public	GameObject	pSettingsMenu;
	public	UI_DragImage	pSFXVolumeSlider;
	public	UI_DragImage	pMusicVolumeSlider;
	
	bool				bSaveFlag = false;
	public	float		fSFXVolume = 50f;
	public	float		fMusicVolume = 50f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable()
	{
		Debug.Log("Settings Script is Active...Attempting load...");
		// The current field value is the fallback, so with no saved key the volume stays 50.
		fSFXVolume		= PlayerPrefs.GetFloat("Setting_SFXVolume", fSFXVolume);
		fMusicVolume	= PlayerPrefs.GetFloat("Setting_MusicVolume", fMusicVolume);
		
		Debug.Log("Values from preferences are...");
		Debug.Log("SFX Vol    <- "+fSFXVolume.ToString());
		Debug.Log("Music Vol  <- "+fMusicVolume.ToString());
		
		// Missing sliders are skipped; 50 becomes a slider Value of 0.5.
		if(pSFXVolumeSlider)
			pSFXVolumeSlider.Value 		= fSFXVolume / 100f;
		if(pMusicVolumeSlider)
			pMusicVolumeSlider.Value	= fMusicVolume / 100f;
	}
	
	void OnDisable()
	{
		if(bSaveFlag)
		{
			Debug.Log("Saving Player Pref Data...");
			
			Debug.Log("SFX Vol    -> "+fSFXVolume.ToString());
			Debug.Log("Music Vol  -> "+fMusicVolume.ToString());
			
			PlayerPrefs.SetFloat("Setting_SFXVolume",fSFXVolume);
			PlayerPrefs.SetFloat("Setting_MusicVolume",fMusicVolume);
			
			bSaveFlag = false;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(pSettingsMenu && pSettingsMenu.activeSelf)
		{
		}
		
		// Converts back to percent, so a Value of 0.25 gives 25.
		if(pSFXVolumeSlider)
			fSFXVolume 		= pSFXVolumeSlider.Value * 100f;
		if(pMusicVolumeSlider)
			fMusicVolume	= pMusicVolumeSlider.Value * 100f;
		
		// Set on every frame while enabled, so disabling saves even when nothing changed.
		bSaveFlag = true;
	}
}
