/*
 * On an event, plays Sfx through UI_Manager, then applies the action named by Choice to every
 * object in Objects, optionally after waiting for the clip. ToggleActivate flips each object's
 * active state along with its hierarchy.
 */
using UnityEngine;
using System.Collections;

public class UI_MultiAction : MonoBehaviour, ISimpleEvent
{
    public enum AudioPlayStyle
    {
        WaitThenAction,
        NoWait
    }
    
	public enum Actions
	{
        None,
	    ToggleActivate
	}

    public string Name;
    public GameObject[] Objects;
    public AudioClip Sfx;
    public AudioPlayStyle SfxStyle;

    [HideInInspector]
    public string Choice = string.Empty;

    public string HandlerName
    {
        get { return Name; }
    }

    public void HandleEvent()
    {
        UI_Manager.Instance.PlayAudioClip(Sfx);

        // With a 0.8 s clip and WaitThenAction, the action runs 0.8 s later. With NoWait or no
        // clip, the coroutine never yields, so the action completes inside HandleEvent.
        float wait = Sfx ? Sfx.length : 0f;
        wait = SfxStyle == AudioPlayStyle.NoWait ? 0f : wait;            

        StartCoroutine(PerformAction(wait));
    }

    IEnumerator PerformAction(float wait)
    {
        if (wait > 0f)
        {
            yield return new WaitForSeconds(wait);
        }

        // Choice must exactly match an Actions name. Enum.Parse throws on an empty or unknown
        // string, which ends the coroutine before any object changes.
        Actions action = (Actions)System.Enum.Parse(typeof(Actions), Choice);

        foreach (var go in Objects)
        {
            switch (action)
            {
                case Actions.ToggleActivate:
                    // Null entries are skipped. Each object flips from its own activeSelf, so a
                    // mixed set doesn't end up uniform.
                    if (go)
                    {
                        bool state = !go.activeSelf;
                        SetActiveRecurse(go, state);
                    }
                    break;
            }
        }
    }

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
