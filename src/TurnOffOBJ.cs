/*
 * When its event fires, deactivates theObject and all its descendants. HandlerName returns the
 * inspector-set Name.
 */
using UnityEngine;

public class TurnOffOBJ : MonoBehaviour, ISimpleEvent {
	
	public string Name;
	public GameObject theObject;

	public string HandlerName { get { return Name; } }

	public void HandleEvent() {
		SetActiveRecurse(theObject, false);
	}

	/// <summary>
	/// Recurses through children with children, so the whole hierarchy under the object gets the
	/// same state.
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
