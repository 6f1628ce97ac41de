/*
 * Keeps a clamped selection index over a count that subclasses supply, and turns drawing on only
 * while items exist. Tag messages can also set the index.
 */
using System;
using UnityEngine;


public class UI_ContentList : UI_Control
{
    public int Index = 0;

    void Update()
    {
        Index = Mathf.Clamp(Index, 0, LastIndex());
        // Drawn only while there is an item at Index to show
        ManagerInf.RequiresDraw = NumItems() > 0;
        ListUpdate();
    }

    protected virtual void ListUpdate()
    {
        
    }

    protected virtual int NumItems()
    {
        return 0;        
    }

    protected int LastIndex()
    {
        return NumItems() - 1;
    }
      

    // Public for SetIndex
    public bool SetIndex(int index)
    {
        Index = index;
        return true;
    }

    // Public for OnSetIndexTag
    public bool OnSetIndexTag(MonoBehaviour from, string tag)
    {
        int i = -1;
        // int.TryParse leaves i at 0 on failure, so "2.7" becomes 2 through the float path and
        // "abc" becomes 0. Any value is accepted, and the next Update clamps it.
        if (!int.TryParse(tag, out i))
        {
            float f = -1f;
            if (float.TryParse(tag, out f))
            {
                i = (int)f;
            }
        }
        return SetIndex(i);        
    }
}
