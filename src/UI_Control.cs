using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ManagerInfo
{
    public bool RequiresInput = false;
    public bool RequiresUpdate = false;
    public bool RequiresDraw = false;
    public bool RequiresAudio = false;
    public bool OffScreen = false;
    public bool AutoInvoke = false;
    public bool DisableMatrixOps = false;
    public bool Visible = true;
    public bool Enabled = true;

}

/// <summary>
/// Runs in the editor too, so Awake and Initialise also fire outside play mode.
/// </summary>
[ExecuteInEditMode()]
public class UI_Control : MonoBehaviour {

    private const float kVirtuallyZero = 0.0001f;

    public GUISkin Skin;

    public Rect ControlPlacement;
    public string Tag;
    public int Depth = 0;
    public float Scale = 1.0f;
    public float Rotation = 0f;
    public bool IsVisible = true;
    public bool IsEnabled = true;
    public bool InputTransparent = false;
    public Color Colour = Color.white;
    public bool UseTemplateColour = false;
    public bool UseBuiltInEnableBehaviour = false;
    public bool EditorMode = false;
    protected Rect ControlRect;

    public ManagerInfo ManagerInfo
    {
        get { return ManagerInf; }
    }
    protected ManagerInfo ManagerInf = new ManagerInfo();
    
    // Volatile status
    protected bool StackIsActive = false;
    protected bool StackVisible = true;
    protected bool StackEnabled = true;
    protected bool OffScreen = false;
            
    // Set to true after Awake has completed one full execution    
    protected bool IsInitialised = false;
    

    public Rect CurrentControlRect
    {
        get { return ControlRect; }
    }



    // Static fn for C# List<UI_Control> sorting 	
    public static int CompareControlsByDepth(UI_Control a, UI_Control b)
    {
        // Ascending by Depth; equal depths compare as 0, so List.Sort may leave them in any order.
        return (a.Depth == b.Depth) ? 0 : (b.Depth > a.Depth) ? -1 : 1;
    }

    public static int CompareControlsByName(UI_Control a, UI_Control b)
    {
        string aname = a.gameObject.name;
        string bname = b.gameObject.name;
        return string.Compare(aname, bname);
    }



    void Awake()
    {
        // Explicitly turn off useGUILayout since we do our own
        // manual layout calcs
        useGUILayout = false;

        // Pass to Initialise
        Initialise();
    }


    private void Initialise()
    {

        // Always apply template first
        ApplyTemplate(ref ControlPlacement);

        // Optional colour template
        if (UseTemplateColour)
        {
            ApplyTemplate(ref Colour);
        }

        // Control start
        ControlStart();


             
        // Requires GUITexture because we use GUI.Draw 
        // which will request it and raise one anyway, 
        // destroy it always to save cpu cycles
        if (guiTexture && Application.isPlaying)
        {
            // Only in play mode, so editor runs keep the texture as a template source.
            Destroy(guiTexture);
        }

        try
        {            
            UI_Manager.Instance.RegisterControl(this);
        }
        catch (Exception)
        {
            // Without a manager the control still initialises; it simply is not registered.
            Debug.Log("No instance, can't register control: " + name);
        }


        IsInitialised = true;
    }

    protected virtual void ControlStart()
    {       
    }

    
    // ** Never call directly for children of UI_Container, Call only for stand alone Control            
    public void OnDraw(Vector2 offset, Rect extents, float alpha, bool disableMatrixOps)
    {
        // Reset ControlRect every pass
        ControlRect = new Rect(ControlPlacement);
        ControlRect.x += offset.x;
        ControlRect.y += offset.y;

        // Do Off screen test for saving precious script cycles
        // Setting visibility turns the InBounds test off completely
        bool bIsOffScreen = !ManagerInf.Visible;
        if (!bIsOffScreen)
        {            
            // Touching edges still count as on screen; only a control that is fully outside the
            // extents is culled.
            bIsOffScreen |= ControlRect.xMin > extents.xMax;		// Min > Max
            bIsOffScreen |= ControlRect.xMax < extents.xMin;		// Max < Min
            bIsOffScreen |= ControlRect.yMin > extents.yMax;		// Min > Max
            bIsOffScreen |= ControlRect.yMax < extents.yMin;		// Max < Min
        }

		if (!bIsOffScreen)
        {                     

            if (Skin)
            {
                GUI.skin = Skin;
            }
                        
            bool StoreEnabled = GUI.enabled;
            if (UseBuiltInEnableBehaviour)
            {
                GUI.enabled = ManagerInf.Enabled;
            }

            // Cache
            Color Store = GUI.color;
            // Alpha multiplies down the hierarchy, e.g. a parent at 0.5 and Colour.a 0.5 draws at
            // 0.25.
            GUI.color = new Color(Colour.r, Colour.g, Colour.b, alpha * Colour.a);
            // Matrix and colour are restored after the draw, so scale and rotation never leak to
            // siblings.
            Matrix4x4 cache = GUI.matrix;           

            // Recorded for containers, which read it to pass the setting on to their own children.
            ManagerInf.DisableMatrixOps = disableMatrixOps;
            if (!disableMatrixOps)
            {
                ApplyScaleAndRotation();
            }


            if (EditorMode)
            {
                GUIStyle MyStyle = GUI.skin.box;
                MyStyle.normal.textColor = Color.white;
                MyStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Box(ControlRect, name, MyStyle);
            }
            else
            {
                ControlOnDraw();
            }

            // Restore
            GUI.matrix = cache;
            GUI.color = Store;
            GUI.enabled = StoreEnabled;
        }

        // Record for query purposes
        ManagerInf.OffScreen = bIsOffScreen;
    }

    protected virtual void ControlOnDraw()
    {       
        
    }


    // ** Never call directly for children of UI_Container, Call only for stand alone Control
    public void PreLayout()
    {
        ControlPreLayout();
    }

    protected virtual void ControlPreLayout()
    {
    }


    // ** Never call directly for children of UI_Container, Call only for stand alone Control
    public UI_Control OnInput(Vector2 offset)
    {
		// Cache off
		Event e = Event.current;
        Vector2 Input = e.mousePosition;

        // To make any vector calcs much cleaner (world to container)
        e.mousePosition += offset;


        // Apply scale to input (to allow very precise 
        // positional controls)
        float PositionOffsetX = ControlPlacement.width * (1.0f - Scale) * 0.5f;
        float PositionOffsetY = ControlPlacement.height * (1.0f - Scale) * 0.5f;
        e.mousePosition -= new Vector2(
            ControlPlacement.x + PositionOffsetX,
            ControlPlacement.y + PositionOffsetY);
        // Scale is clamped to a tiny positive value, as for drawing.
        e.mousePosition /= (Scale > 0f) ? Scale : kVirtuallyZero;


        // Return any valid input
        UI_Control Result = ControlOnInput();
        // A transparent control gives up the event it claimed itself, but passes on a child's
        // claim.
        if (InputTransparent && Result && Result == this)
        {
            Result = null;
        }

    
        // Reset
        e.mousePosition = Input;
        return Result;
    }

    protected virtual UI_Control ControlOnInput()
    {
        return null;
    }


    // ** Never call directly for children of UI_Container, Call only for stand alone Control
    public void OnUpdate()
    {       
        ControlOnUpdate();
    }

    protected virtual void ControlOnUpdate()
    {       
    }


    // ** Never call directly for children of UI_Container, Call only for stand alone Control
    public void OnLateUpdate()
    {
        ControlOnLateUpdate();
    }

    protected virtual void ControlOnLateUpdate()
    {
    }


    public virtual void ControlOnCancel()
    {
    }



    public void ApplyStack()
    {
        ApplyStack(true);
    }
    public void PreStack()
    {
        StackIsActive = false;
    }
    public void PostStack()
    {
        // Without an ApplyStack pass in this cycle, enabled falls back to the control's own flags.
        ManagerInf.Enabled = StackIsActive ? StackEnabled : 
            IsEnabled && gameObject.activeSelf;        
    }

    public bool IsARoot
    {
        get
        {
            Transform Parent = transform.parent;
            return (Parent == null || Parent.GetComponent<UI_Container>() == null);
        }
    }

    public UI_Control[] GetChildren(bool recursive)
    {

        // GetComponentsInChildren includes this object and all descendants; this is filtered out,
        // and without recursion only direct children are kept.
        Component[] Components = GetComponentsInChildren(typeof(UI_Control));
        if (Components.Length == 0)
        {
            return new UI_Control[0];
        }

        List<UI_Control> Valids = new List<UI_Control>();
        foreach (Component C in Components)
        {
            if (C != this)
            {
                if (recursive ||
                    (C.gameObject.transform.parent == gameObject.transform))
                {
                    Valids.Add((UI_Control)C);
                }
            }
        }

        return Valids.ToArray();
    }

    // Internals

    protected void ApplyStack(bool enabled)
    {
        StackIsActive = true;
        // A disabled parent disables its whole subtree, since its result is passed down.
        StackEnabled = IsEnabled && enabled && gameObject.activeSelf;
        for (int i = 0; i < gameObject.transform.GetChildCount(); i++)
        {
            GameObject ChildObject = gameObject.transform.GetChild(i).gameObject;
            Component[] Children = ChildObject.GetComponents(typeof(Component));            
            foreach (Component Child in Children)
            {
                UI_Control Valid = Child as UI_Control;
                if (Valid)
                {
                    Valid.ApplyStack(StackEnabled);
                }
            }
        }
    }

    protected void ApplyTemplate(ref Rect r)
    {
        if (guiTexture)
        {
            // Needs to adapt to y flip for testing
            r = guiTexture.pixelInset;
            // guiTexture insets are measured from the bottom; this flips them to GUI space, where
            // y grows downward from the top.
            r.y = Screen.height - r.y - r.height;
        }
    }

    protected void ApplyTemplate(ref Color c)
    {
        if (guiTexture)
        {
            c = guiTexture.color;
        }
    }

    protected void ApplyTemplate(ref Texture2D texture)
    {
        if (guiTexture && guiTexture.texture)
        {
            texture = (Texture2D)guiTexture.texture;
        }
    }

    // ** Tag needs to be a string for UI_LevelLoader.OnLevelCompleted
    protected object Invoke(object handler, string function)
    {
        return Invoke(handler, function, null);
    }
   
    // ** Tag needs to be a string for UI_LevelLoader.OnLevelCompleted
    protected object Invoke(object handler, string function, object[] parameters)
    {
        // A null or empty function name only triggers the lone-handler auto path, and only when
        // AutoInvoke is set and no handler object is given.
        if (function == null || function.Length == 0)
        {
            // Empty handlers are legal
            if (handler == null && ManagerInf.AutoInvoke)
            {
                // Pass in SimpleEvent
                return InvokeSimpleEvent(function, parameters, true);
            }
            return null;
        }

        if (handler == null)
        {          
            // Pass in a SimpleEvent
            return InvokeSimpleEvent(function, parameters, false); 
        }

        // Build the parameter list:
        object ReturnObj = null;
        if (handler != null && function != null && function.Length > 0)
        {
            ArrayList MyParams = new ArrayList();
            // The calling control is always the first argument, so target methods must take it
            // before any other parameters.
            MyParams.Add(this);
            if (parameters != null)
            {
                MyParams.AddRange(parameters);
            }
            object[] TheParams = MyParams.ToArray();

            // Find the method first.
            System.Reflection.MethodInfo Method = handler.GetType().GetMethod
                 (function);
            if (Method != null)
            {
                // Invoke if found.
                ReturnObj = Method.Invoke(handler, TheParams);   
            }
        }
        
        return ReturnObj;
    }

    protected object InvokeSimpleEvent(string function, object[] parameters, bool autoInvoke)
    {
        // Get simple events into local list
        List<ISimpleEvent> HandleEvents = new List<ISimpleEvent>();
        Component[] Components = GetComponents(typeof(ISimpleEvent));
        foreach (Component C in Components)
        {
            ISimpleEvent ControlEvent = C as ISimpleEvent;
            if (ControlEvent != null)
            {
                HandleEvents.Add(ControlEvent);
            }
        }

        // Automanage, grab local event handlers and call
        // the handle even method, build param list based on
        // current params and sent function
        if (HandleEvents.Count == 1 && autoInvoke)
        {
            HandleEvents[0].HandleEvent();
        }
        else
        {
            foreach (ISimpleEvent Sevent in HandleEvents)
            {
                if (function != null && Sevent.HandlerName.ToLower() == function.ToLower())
                {
                    Sevent.HandleEvent();
                }
            }
        }

        return null;
    }

    protected bool PlayAudioClip(AudioClip clip)
    {
        bool Played = false;
        if (clip)
        {
            Played = UI_Manager.Instance.PlayAudioClip(clip);
        }
        return Played;
    }

    protected void ApplyScaleAndRotation()
    {
        // Scale controls around the pivot
        Vector2 min = new Vector2(ControlRect.x, ControlRect.y);
        Vector2 max = new Vector2(ControlRect.x + ControlRect.width, ControlRect.y + ControlRect.height);
        Vector2 pivotPoint = Vector2.Lerp(min, max, 0.5f);
        min = GUI.matrix.MultiplyPoint(min);
        max = GUI.matrix.MultiplyPoint(max);
        Vector2 mappedCentre = Vector2.Lerp(min, max, 0.5f);
               
        if (Scale != 1f)
        {
            // Scaling by exactly 0 would make the matrix singular, so a tiny positive scale is
            // used instead.
            float newScale = (Scale > 0f) ? Scale : kVirtuallyZero;
            GUIUtility.ScaleAroundPivot(new Vector2(newScale, newScale), pivotPoint);
        }

        if (Rotation != 0f)
        {
            // Rotation is about the centre after the current matrix is applied, while scale uses
            // the unmapped centre.
            GUIUtility.RotateAroundPivot(Rotation, mappedCentre);
        }      
    }

    protected Rect ClientRect
    {
        get { return new Rect(0, 0, ControlPlacement.width, ControlPlacement.height); }
    }

}
