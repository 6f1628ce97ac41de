/*
 * On enable, if the GameCenterR8 on the object tagged GCManager says the tutorial is not done, the
 * tutorial is shown and the race button is hidden.
 */
using UnityEngine;

public class DoTutorial : MonoBehaviour {
	public GameObject pTutorial;
	public GameObject pRaceButton;
	
	// Use this for initialization
	void OnEnable () {
		GameObject pGCObj = GameObject.FindGameObjectWithTag ("GCManager");
		GameCenterR8 pGCGC = pGCObj.GetComponent<GameCenterR8>();
		if (!pGCGC.mTutorialDone) {
			SetActiveRecurse(pTutorial,true);
			SetActiveRecurse(pRaceButton,false);		
			// Switching off the parent also hides this object, so the check runs again the next
			// time it is enabled.
			SetActiveRecurse(transform.parent.gameObject,false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetActiveRecurse(GameObject ToggleGameObject,bool state)
	{
		ToggleGameObject.SetActive(state);
		foreach (Transform tform in ToggleGameObject.transform)
		{
			if (tform.transform.childCount > 0)
			{
				SetActiveRecurse(tform.gameObject,state);
			}
			tform.gameObject.SetActive (state);
		}
	}
}
