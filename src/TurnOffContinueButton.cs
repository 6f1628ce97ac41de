/*
 * Every frame, looks for the object tagged "CONTINUE_BUTTON" and, if it is active, deactivates it
 * and its whole hierarchy.
 */
using UnityEngine;

public class TurnOffContinueButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	void OnEnable()	{
		
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log("cuntdfjhdfhjdf");
		GameObject ContinueButton = GameObject.FindGameObjectWithTag("CONTINUE_BUTTON");
		if(ContinueButton) {
			Debug.Log("Button Found");
			if(ContinueButton.activeSelf == true) {
				SetActiveRecurse(ContinueButton, false);
			}
		}
	}

	/// <summary>
	/// Sets the object itself first. Each child that has children of its own is recursed into, so
	/// every descendant receives SetActive(state).
	/// </summary>
	void SetActiveRecurse(GameObject ToggleGameObject, bool state)
    {
        ToggleGameObject.SetActive(state);
 
        foreach (Transform tran in ToggleGameObject.transform)
        {
            if (tran.transform.childCount > 0)
            {
                SetActiveRecurse(tran.gameObject, state);
            }
 
            tran.gameObject.SetActive(state);
        }
    }
}
