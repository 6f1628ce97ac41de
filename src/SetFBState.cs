/*
 * Keeps a label and a toggle button in step with FB.IsLoggedIn. The label is rewritten every
 * frame, while the button is switched only when the state differs from the value recorded on
 * enable or last change.
 */
using UnityEngine;

public class SetFBState : MonoBehaviour {
	
	public	UI_Label	pText;
	public	UI_TouchArea	pButton;
	bool	FBState=false;
	
	// Use this for initialization
	void Start () {
	}
	
	void	OnEnable ()
	{
		FBState = FB.IsLoggedIn;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(pText)
		{
			if(!FB.IsLoggedIn)
			pText.Text = "Connect to FaceBook";
			else
			pText.Text = "Disconnect from FaceBook";
		}
		
		if(pButton)
		{
			if(FB.IsLoggedIn!=FBState)
			{
				FBState= FB.IsLoggedIn;
				if(FBState)
				pButton.TurnOn();
				else
				{
					pButton.TurnOff();
					UI_Label pResult= GameObject.FindGameObjectWithTag("FB_LoginText").GetComponent<UI_Label>();
					pResult.Text="Login To FaceBook To Challenge Friends";
				}
			}
		}
	}
}
