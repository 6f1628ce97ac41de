/*
 * On an event, plays Sfx and waits for its length, then rewrites ResourceControl's ResourceValue.
 * It uses the first Swap whose From equals the current value, or whose To equals it when
 * AllowReverse is set.
 */
using UnityEngine;
using System.Collections;

// Usage: Attach to a button that when pressed changes some resource property

[System.Serializable]
public class Swap
{
    public string From;
    public string To;
}

public class UI_ResourceSwap : MonoBehaviour, ISimpleEvent
{
    public string Name;
    public Swap[] Swaps;
    public AudioClip Sfx;
    public UI_Control ResourceControl;
    public bool AllowReverse;

    public string HandlerName
    {
        get { return Name; }
    }

    public void HandleEvent()
    {
        UI_Manager.Instance.PlayAudioClip(Sfx);
        float wait = Sfx ? Sfx.length : 0f;
        StartCoroutine(PerformAction(wait));
    }

    private IEnumerator PerformAction(float wait)
    {
        if (wait > 0f)
        {
            yield return new WaitForSeconds(wait);
        }
        
        // Does nothing if the control doesn't implement IResource.
        if (ResourceControl is IResource) {
			string from = (ResourceControl as IResource).ResourceValue;
			string to = "<none>";
			
			// Pairs are checked in order and the first hit wins. With AllowReverse and the pair
			// ("A","B"), "A" becomes "B" and the next press restores "A".
			foreach (var swap in Swaps) {
				if (from == swap.From) {
					to = swap.To;
					break;
				}
				if (AllowReverse && from == swap.To) {
					to = swap.From;
					break;
				}
			}
			if (to != "<none>") {
				(ResourceControl as IResource).ResourceValue = to;
			}
        }
    }
}
