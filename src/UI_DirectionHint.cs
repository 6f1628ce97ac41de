/*
 * Fades four hint controls in or out each update, depending on whether an IDirectionHintProvider,
 * found on HintProvider at start, reports each direction as valid. This runs only in play mode.
 */
using UnityEngine;

public class UI_DirectionHint : UI_Control
{
    public enum Direction
    {
        kUp, kDown, kLeft, kRight
    }

    public GameObject HintProvider;
    public GameObject UpHint;
    public GameObject DownHint;
    public GameObject LeftHint;
    public GameObject RightHint;
    public float FadeSpeed = 10f;


    IDirectionHintProvider IProvider;
    bool Initialised;


    protected override void ControlStart()
    {
        ManagerInf.RequiresUpdate = true;
        if (HintProvider != null)
        {
            // Stays null if HintProvider has no such component; every update then does nothing.
            IProvider = HintProvider.GetComponent(typeof(IDirectionHintProvider)) as IDirectionHintProvider;
        }
    }

    protected override void ControlOnUpdate()
    {
        if (IProvider != null && Application.isPlaying)
        {
            TestDirection(Direction.kUp, UpHint);
            TestDirection(Direction.kDown, DownHint);
            TestDirection(Direction.kLeft, LeftHint);
            TestDirection(Direction.kRight, RightHint);
            // Set only after the first full pass, so that pass snaps each hint straight to fully
            // shown or fully hidden.
            Initialised = true;
        }       
    }
   
    void TestDirection(Direction dir, GameObject hint)
    {
        if (IProvider != null && hint != null)
        {
            bool CanFit = IProvider.IsValidDirection(dir);


            UI_Control Control = hint.GetComponent(typeof(UI_Control)) as UI_Control;
            if (Control)
            {
                // e.g. FadeSpeed 10 at 0.02 s per frame gives a step of 0.2, a five-frame fade; a
                // FadeSpeed of zero or less switches at once.
                float FadeStep = (FadeSpeed > 0f) ? FadeSpeed * Time.deltaTime : 1.0f;
                FadeStep = (Initialised) ? FadeStep : 1f;

                if (!CanFit && Control.Colour.a > 0f)
                {
                    Control.Colour.a = Mathf.Clamp01(Control.Colour.a - FadeStep);
                    if (Control.Colour.a == 0f)
                    {
                        // Hidden at zero alpha, so containers stop drawing it until it fades back
                        // in.
                        Control.IsVisible = false;
                    }
                }
                else if (CanFit && Control.Colour.a < 1f)
                {
                    Control.IsVisible = true;
                    Control.Colour.a = Mathf.Clamp01(Control.Colour.a + FadeStep);
                }

            }
        }
    }

    
}
