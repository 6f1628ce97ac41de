using UnityEngine;

/// <summary>
/// Holds the Facebook button and its label; CheckFBState is run each time the object is enabled.
/// </summary>
public class SetFBStatusIcon : MonoBehaviour {
	
	public	UI_TouchArea pFBButton;
	public	UI_Label	pFBButtonLabel;
	// Use this for initialization
	void Start () {
	}
	
	void	OnEnable()
	{
		CheckFBState();	
	}
	
	public void	CheckFBState()
	{
	}
	
	// Update is called once per frame
	void LateUpdate () {
	}
}
