/*
 * When DebugLoad is on, a slider from 1 to 50 picks a level on every GUI pass, and that pass saves
 * it. For example, a slider at 12.7 gives LevelToload 12, which is stored as CurrentLevel 11.
 */
using UnityEngine;

public class DebugLoadLevel : MonoBehaviour {
	public bool DebugLoad;
	public int LevelToload = 1;
	
	private float value = 1;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI()
	{
		if (DebugLoad) {
			value = GUI.HorizontalSlider (new Rect (350, 20, 350, 30), value, 1, 50);
			LevelToload = (int) value;
			GUI.TextField (new Rect(350, 50, 50, 30), LevelToload.ToString());
			
			GameCenterR8 gamecent = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
			gamecent.CurrentLevel = LevelToload - 1;
			gamecent.SaveData();
		}
	}
}
