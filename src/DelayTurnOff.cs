/*
 * Each time the object is enabled, a coroutine waits DelaySeconds. It then either switches off the
 * object and all its descendants, or destroys the object, as Mode says.
 */
using UnityEngine;
using System.Collections;

public class DelayTurnOff : MonoBehaviour {
	
	public enum Modes
	{
		kTurnOff,
		kDestroy
	}
	
	public Modes Mode = Modes.kTurnOff;
	
	public float DelaySeconds = 1;
	
	// Use this for initialization
	void OnEnable () {
		
		StartCoroutine(Process());
	}
	
	/// <summary>
	/// Mode is read after the wait, so a change made during the delay still takes effect.
	/// </summary>
	IEnumerator Process () {
		yield return new WaitForSeconds(DelaySeconds);
		switch (Mode)
		{
		case Modes.kTurnOff:
			SetActiveRecurse(gameObject,false);
			break;
		case Modes.kDestroy:
			DestroyObject (gameObject);
			break;
		}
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
