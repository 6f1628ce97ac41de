/*
 * Shows only the GameObject at Index among Items, making it and all its descendants active and the
 * others inactive. Objects can also be selected by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_GameObjectList : UI_ContentList
{
    // A List of Game Objects.
    public GameObject[] Items;

    // The active state is only set when the index changes.
    private int previousIndex = -1;

    protected override void ListUpdate()
    {
        if (Index != previousIndex)
        {            
            // Null slots are skipped but still take up an index.
            for (int i = 0; i < NumItems(); i++)
            {
                GameObject ItemAtIndex = Items[i];
                if (ItemAtIndex != null)
                {
                    SetActiveRecurse(ItemAtIndex, (i == Index) ? true : false);
                }
            }
            // The starting value of -1 makes the first update apply the states even when Index is
            // 0.
            previousIndex = Index;
        }
    }


    protected override int NumItems()
    {
        return Items.Length;
    }


    // Public for SetByName
    public bool SetByName(string name)
    {
        // Selects the first item whose name matches and returns true; returns false with the index
        // unchanged when none matches.
        for (int i = 0; i < NumItems(); i++)
        {
            GameObject Item = Items[i];
            if (Item && (Item.name == name))
            {
                SetIndex(i);
                return true;
            }
        }
        return false;
    }

    private void SetActiveRecurse(GameObject ToggleGameObject, bool state)
    {
        ToggleGameObject.SetActive(state);
        // Each child is set directly, and children that have children of their own also recurse,
        // so every descendant gets the same state.
        foreach (Transform subT in ToggleGameObject.transform)
        {
            if (subT.transform.childCount > 0)
            {
                SetActiveRecurse(subT.gameObject, state);
            }
            subT.gameObject.SetActive(state);
        }
    }
}
