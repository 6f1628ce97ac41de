/*
 * Switches two sets of objects by whether GameCenterR8 reports the tutorial done. While it isn't,
 * ObjectList is hidden and NegObjList shown, reapplied every frame. Once it is, the opposite is
 * applied a single time, tracked by m_BActive.
 */
using UnityEngine;

public class TutorialSwitch : MonoBehaviour {

	public GameObject[] ObjectList;
	public GameObject[] NegObjList;

	private bool m_BActive;
	private GameCenterR8 pGC;

	// Use this for initialization
	void Start () {
		// Unlike the guarded lookup in other components, a missing "GCManager" object makes this
		// line throw.
		pGC = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
	}
	
	// Update is called once per frame
	void LateUpdate () {

		// Reapplied every frame, so anything else enabling ObjectList objects during the tutorial
		// is undone by the next LateUpdate.
		if(pGC.mTutorialDone == false)
		{
			for(int i = 0; i < ObjectList.Length; i++)
				SetActiveRecurse(ObjectList[i], false);
			for(int i = 0; i < NegObjList.Length; i++)
				SetActiveRecurse(NegObjList[i], true);

		}
		else
		{
			// prevent calling once
			if(m_BActive == true) return;
			for(int i = 0; i < ObjectList.Length; i++)
				SetActiveRecurse(ObjectList[i], true);
			for(int i = 0; i < NegObjList.Length; i++)
				SetActiveRecurse(NegObjList[i], false);
			m_BActive = true;

		}

	}
	
	public static void SetActiveRecurse(GameObject ToggleGameObject, bool state)
    {
		// Returns early when the object's own activeSelf already matches, leaving its descendants
		// as they are even if they differ.
		if(ToggleGameObject.activeSelf == state) return;		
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
