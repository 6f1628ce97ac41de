/*
 * Lays out, draws, updates and routes input to the UI controls on its direct child objects. Each
 * pass gathers the UI_Control components on those children and filters them by their own flags and
 * active state. Draw sorts them by ascending Depth, runs each child's layout components, draws
 * them inside the chosen clip region, then records their farthest edges. Input tries children from
 * the highest Depth down and stops at the first that claims the event. Cancel goes to every child,
 * whatever its state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Container : UI_Control
{

    public bool SizeToContents = false;
    public ClipMode Clipping;
    /// <summary>
    /// Added to every child's draw offset and to the mouse position in the input hit test;
    /// CurrentOffset reads and writes it directly.
    /// </summary>
    protected Vector2 ClientOffset = new Vector2(0, 0);
    /// <summary>
    /// Farthest right and bottom edges of the children drawn in the last draw pass, in this
    /// container's local space; MaxOffset and SizeToContents read them.
    /// </summary>
    protected float xmax;
    protected float ymax;

    public Vector2 CurrentOffset
    {
        get { return ClientOffset; }
        set { ClientOffset = value; }
    }

    public Vector2 MaxOffset
    {
        // Negative when children extend past the container; e.g. width 200 with children reaching
        // x 500 gives a MaxOffset.x of -300.
        get { return new Vector2(ControlPlacement.width - xmax, ControlPlacement.height - ymax); }
    }
   

    protected override void ControlStart()
    {
        // All three passes are needed here, because this container forwards draw, input and update
        // to its children.
        ManagerInf.RequiresDraw = true;
		ManagerInf.RequiresInput = true;
		ManagerInf.RequiresUpdate = true;  
    }

    public override void ControlOnCancel()
    {
        CancelChildren();
    }

    protected override UI_Control ControlOnInput()
    {
        // Stays zero: the mouse position is already local to this container, and each child's
        // OnInput subtracts its own ControlPlacement.
        Vector2 Move = new Vector2(0, 0);

        // Do nothing if outside Client Rect
        if (!ClientRect.Contains(Event.current.mousePosition + ClientOffset))
            return null;

        // Gather valid children
        List<UI_Control> ValidControls = new List<UI_Control>();        
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject ChildObject = gameObject.transform.GetChild(i).gameObject;
            Component[] Children = ChildObject.GetComponents(typeof(Component));
            foreach (Component Child in Children)
            {
                UI_Control Valid = Child as UI_Control;
                // Skips children that were off screen in the last draw, are disabled, take no
                // input or sit on an inactive object.
                if (Valid &&!Valid.ManagerInfo.OffScreen && Valid.ManagerInfo.Enabled && Valid.ManagerInfo.RequiresInput && Valid.gameObject.activeSelf)
                {
                    ValidControls.Add(Valid);
                }
            }
        }

        // Sort for top-to-bottom order
        ValidControls.Sort(UI_Control.CompareControlsByDepth);
        // Sorting gives ascending Depth, so reversing it tries the highest Depth first; e.g.
        // depths 0, 5 and 2 are tried as 5, 2, 0.
        ValidControls.Reverse();

        // plug input onto first one that returns a non-null value
        UI_Control Result = null;
        // The first non-null result wins and later children get no input; the result may be a
        // control nested further down.
        for (int i = 0; i < ValidControls.Count && Result == null; i++)
        {
            UI_Control Valid = ValidControls[i];
            Result = Valid.OnInput(Move);
        }

        return Result;
    }
       

    protected override void ControlOnUpdate()
    {

        // Children can be don't know they have already been 
        // initialised so need to access the parents children
        // for update
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject ChildObject = gameObject.transform.GetChild(i).gameObject;
            Component[] Children = ChildObject.GetComponents(typeof(Component));         
            foreach (Component Child in Children)
            {
                UI_Control Valid = Child as UI_Control;
                if (Valid && (Valid.ManagerInfo.RequiresUpdate && Valid.gameObject.activeSelf))
                {
                    Valid.OnUpdate();
                }
            }
        }
    }

    protected override void ControlOnDraw()
    {

        // Copy client offset
        Vector2 ClientOffset = new Vector2(this.ClientOffset.x, this.ClientOffset.y);
        // Starts from the flag this container was itself drawn with, so the setting passes down
        // through nested containers.
        bool bDisableMatrixOpts = ManagerInf.DisableMatrixOps;

        // Clip boundary for children
        Rect Extents = new Rect(ControlRect);

        // Make bounds local to container for sub-pixel clipping
        switch (Clipping)
        {
            // BeginGroup moves the GUI origin to ControlRect's corner and clips to it, so the
            // extents become local and the offset omits the container's position. Scale and
            // rotation are turned off for the children.
            case ClipMode.kPixelPerfect:
                GUI.BeginGroup(ControlRect);
                Extents = new Rect(0, 0, ControlRect.width, ControlRect.height);
                bDisableMatrixOpts = true;
                break;

            default:
                // Without a group the children draw in screen space, so the container's on-screen
                // corner is added to their offset. The extents stay at ControlRect unless
                // kScreenRect widens them to the whole screen.
                ClientOffset += new Vector2(ControlRect.x, ControlRect.y);
                if (Clipping == ClipMode.kScreenRect)
                {
                    Extents = new Rect(0, 0, Screen.width, Screen.height);
                }
                break;
        }
        

        //compile list of valid children to draw, ordering it top-to-bottom (aka, topmost objects will be handled first)
        List<UI_Control> ValidControls = new List<UI_Control>();
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject ChildObject = gameObject.transform.GetChild(i).gameObject;
            Component[] Children = ChildObject.GetComponents(typeof(Component));
            foreach (Component Child in Children)
            {
                UI_Control Valid = Child as UI_Control;
                if (Valid && Valid.IsVisible && Valid.ManagerInfo.RequiresDraw && Valid.gameObject.activeSelf)
                {
                    ValidControls.Add(Valid);
                }
            }            
        }        
        // Ascending Depth: lower Depth children are laid out and drawn first, so higher Depth ones
        // paint over them.
        ValidControls.Sort(UI_Control.CompareControlsByDepth);        
        for (int i = 0; i < ValidControls.Count; i++)
        {
            UI_Control Valid = ValidControls[i];

            // Handle UI Layout first 
            Valid.PreLayout();
            // Each UI_BaseLayout that also implements ILayout gets this container's size as the
            // client area. It places the child, then arranges the child's direct children. With
            // several layouts, each starts from the placement the previous one set.
            Component[] Components = Valid.GetComponents(typeof(UI_BaseLayout));
            foreach (Component C in Components)
            {
                ILayout Layout = C as ILayout;
                if (Layout != null)
                {
                    Rect Client = new Rect(0, 0, ControlPlacement.width, ControlPlacement.height);
                    Rect Place = Layout.OnLayout_Self(Client, Valid.ControlPlacement);
                    Layout.OnLayout_Children(Client, Valid.GetChildren(false));
                    Valid.ControlPlacement = Place;
                }
            }
        }

        // Now the layout is out the way, we can do proper
        // draw calls again; the extents are those of this draw's children.
        xmax = ymax = 0;
        for (int i = 0; i < ValidControls.Count; i++)
        {
            UI_Control Valid = ValidControls[i];
            // Children inherit the alpha currently in GUI.color, which OnDraw set to the incoming
            // alpha times this container's Colour.a.
            Valid.OnDraw(ClientOffset, Extents, GUI.color.a, bDisableMatrixOpts);
            xmax = Mathf.Max(xmax, Valid.ControlPlacement.xMax);
            ymax = Mathf.Max(ymax, Valid.ControlPlacement.yMax);
        }

        // End Group for sub-pixel clipping
        if (Clipping == ClipMode.kPixelPerfect)
        {
            // Closes the group opened for kPixelPerfect after every child has drawn, so later GUI
            // calls are no longer shifted and clipped.
            GUI.EndGroup();
        }

        // Do Size to contents
        if (SizeToContents)
        {
            // Set after drawing, so the new size takes effect on the next draw; e.g. children
            // reaching 320 by 180 make the container 320 by 180.
            ControlPlacement.width = xmax;
            ControlPlacement.height = ymax;
        }
    }
   

    protected void CancelChildren()
    {
        // No visibility or enabled filter applies here; a child container passes the cancel on to
        // its own children through ControlOnCancel.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject ChildObject = gameObject.transform.GetChild(i).gameObject;
            Component[] Children = ChildObject.GetComponents(typeof(Component));          
            foreach (Component Child in Children)
            {
                UI_Control Valid = Child as UI_Control;
                if (Valid)
                {
                    Valid.ControlOnCancel();
                }
            }
        }
    }

   



}
