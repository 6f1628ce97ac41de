/*
 * An image the mouse can drag within DragArea's size, or within the screen when DragArea is unset.
 * It shows DragImage while grabbed. Its position along one axis is exposed as Value, a fraction of
 * UnitMax that can be inverted.
 */
using UnityEngine;
using System;

public class UI_DragImage : UI_Image, IUnitControlProvider
{
    public enum ControlAxis
    {
        kHorizontal, kVertical
    }

    public UI_Control DragArea;
    public Texture2D DragImage = null;
    public ControlAxis UnitAxis = ControlAxis.kHorizontal;
    public float UnitMax;
    public bool UnitInvert;

    // Workings px copy of base.Image
    protected bool Grabbed;
    /// <summary>
    /// Grab point in control-local coordinates, set on mouse down.
    /// </summary>
    protected Vector2 FirstMouse;
    protected Rect StartRect;
    /// <summary>
    /// Image to put back on mouse up, since DragImage replaces it while dragging.
    /// </summary>
    protected Texture2D OriginalImage;


    protected override void ControlStart()
    {
        base.ControlStart();
        ManagerInf.RequiresInput = true;
    }
    
    
    protected void Clamp()
    {
        bool ClampLeft = false;
        bool ClampTop = false;
        bool ClampRight = false;
        bool ClampBottom = false;
        Clamp(ref ClampLeft, ref ClampTop, ref ClampRight, ref ClampBottom);        
    }
    protected void Clamp(ref bool l, ref bool t, ref bool r, ref bool b)
    {

        // The area starts at 0,0, so ControlPlacement is compared in the drag area's local
        // coordinates.
        Rect Area = (DragArea == null) ? new Rect(0, 0, Screen.width, Screen.height) :
                                         new Rect(0, 0, DragArea.ControlPlacement.width, DragArea.ControlPlacement.height);
        Rect Placement = ControlPlacement;

        float OffLeft = Placement.xMin - Area.xMin;
        float OffRight = Area.xMax - Placement.xMax;
        float OffTop = Placement.yMin - Area.yMin;
        float OffBottom = Area.yMax - Placement.yMax;
        
        // Clamp
        float ClampLeft = Placement.xMin;
        float ClampTop = Placement.yMin;
        // Pushes the rect back inside; e.g. with area width 100 and width 20, x -10 becomes 0, and
        // x 90 (OffRight -10) becomes 80.
        ClampLeft += (OffLeft < 0f) ? Mathf.Abs(OffLeft) : 0f;
        ClampLeft += (OffRight < 0f) ? OffRight : 0f;
        ClampTop += (OffTop < 0f) ? Mathf.Abs(OffTop) : 0f;
        ClampTop += (OffBottom < 0f) ? OffBottom : 0f;
        ControlPlacement = new Rect(ClampLeft, ClampTop, Placement.width, Placement.height);
        

        // Results
        l = OffLeft < 0;
        // Flags report which sides were outside before clamping.
        t = OffTop < 0;
        r = OffRight < 0;
        b = OffBottom < 0;
    }


    public override void ControlOnCancel()
    {
        Grabbed = false;
    }

    protected override UI_Control ControlOnInput()
    {
        UI_Control Result = null;

		Event e = Event.current;
        Vector2 MousePos = e.mousePosition;

        switch (e.type)
        {
            case EventType.MouseDown:
                if (ClientRect.Contains(MousePos))
                {
                    Grabbed = true;                    
                    // OnInput has made the mouse position relative to this control, so ClientRect
                    // is the hit area.
                    OriginalImage = Image;
                    Image = (DragImage != null) ? DragImage : Image;                    
                    FirstMouse = MousePos;
                    StartRect = ControlPlacement;
                    // Returning this claims the press; drag and release events return null.
                    Result = this;
                }
                break;

            case EventType.MouseDrag:
                if (Grabbed)
                {
                    // Distance traveled 
                    Vector2 Move = MousePos - FirstMouse;

                    // Current First mouse doesn't move
                    FirstMouse = MousePos - Move;

                    // Adjust push placement
                    Rect Here = ControlPlacement;
                    // Move is measured in control-local coordinates, so after the control shifts
                    // by Move the local mouse lines up with FirstMouse again, and the grab point
                    // stays under the cursor.
                    ControlPlacement = new Rect(Here.x + Move.x, Here.y + Move.y, Here.width, Here.height);
                    // Applied on every drag step, so the control cannot be dragged outside the
                    // area.
                    Clamp();
                }
                break;

            case EventType.MouseUp:
                if (Grabbed)
                {
                    Image = OriginalImage;
                    Grabbed = false;
                }
                break;           
        }


        return Result;
    }




    // IUnitControlProvider
    public float Value
    {
        get
        {
            // e.g. x 50 with UnitMax 200 gives 0.25, or 0.75 when UnitInvert is set.
            float ResultVal = (UnitAxis == ControlAxis.kHorizontal) ? ControlPlacement.x : ControlPlacement.y;
            float UnitVal = ResultVal / UnitMax;
            UnitVal = UnitInvert ? 1.0f - UnitVal : UnitVal;
            return UnitVal;
        }
        set
        {
            // The inverse of the getter; e.g. 0.25 with UnitMax 200 sets the position to 50, or to
            // 150 when inverted.
            float UnitVal = UnitInvert ? 1.0f - value : value;
            float ResultVal = UnitVal * UnitMax;
            if (UnitAxis == ControlAxis.kHorizontal)
            {
                ControlPlacement.x = ResultVal;
            }
            else
            {
                ControlPlacement.y = ResultVal;
            }
            
        }
    }
   
}
