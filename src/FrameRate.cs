/*
 * Counts frames and, every half second, writes the rate to the GUIText on the same object. The
 * count is divided by the fixed period, not the measured time, so 31 frames gives "FPS: 62".
 */
using UnityEngine;

public class FrameRate : MonoBehaviour {
	
	private float nextUpdate;
	private float frames;
	private float fps;

	private float updatePeriod = 0.5f;

	private GUIText FPS_TEXT;
	private bool FPS_TEXT_FOUND = false;
	
	// Use this for initialization
	void Start () {
		FPS_TEXT = (GUIText)GetComponent ("GUIText");
		if (FPS_TEXT) {
			FPS_TEXT_FOUND = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// With no GUIText, nothing is counted.
		if (!FPS_TEXT_FOUND) {
			return;
		}
		
		++frames;
		if (Time.time > nextUpdate) {
			fps = Mathf.Round(frames / updatePeriod);
			FPS_TEXT.text = "FPS: " + fps;
			
			nextUpdate = Time.time + updatePeriod;
			frames = 0;
		}		
	}
}
