using UnityEngine;

// The score tabs and the shop's purchase button: a UI_Button whose look is set by its callers
// (Colour, IsEnabled, IsVisible); a click fires the ISimpleEvent beside it as UI_Button does
public class UI_ToggleButton : UI_Button
{
}
