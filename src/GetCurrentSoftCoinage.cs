/*
 * Shows the player's soft currency on a label, refreshed every LateUpdate and on resuming from
 * pause. The value is read from the GameCenterR8 component on the object tagged "GCManager".
 */
using UnityEngine;

public class GetCurrentSoftCoinage : MonoBehaviour {
	public UI_Label CurrencyLabel;
	
	private GameCenterR8 pGCManager;

	// Use this for initialization
	void Start () {
		pGCManager = null;
		GameObject GCManager = GameObject.FindGameObjectWithTag("GCManager");
		// If no tagged object exists, pGCManager stays null and UpdateSoftCurrencyValue retries
		// the lookup.
		pGCManager = GCManager ? GCManager.GetComponent<GameCenterR8>() : null;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		UpdateSoftCurrencyValue();
	}
	
	void OnApplicationPause(bool paused) {
		if (!paused) {
			UpdateSoftCurrencyValue();
		}
	}
	
	public void UpdateSoftCurrencyValue() {
		if(pGCManager) {
			// Clamped for display: 12000 shows as "9999" and -5 as "0".
			CurrencyLabel.Text = Mathf.Clamp(pGCManager.SoftCurrency, 0, 9999).ToString();
		} else {
			Debug.Log("Trying to refind GC Manager for Soft Currency...");
			// While the manager is missing, this tag search repeats each frame. The label is first
			// written on the frame after it is found.
			GameObject GCManager = GameObject.FindGameObjectWithTag("GCManager");
			pGCManager = GCManager ? GCManager.GetComponent<GameCenterR8>() : null;
		}
	}
}
