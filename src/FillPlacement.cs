/// <summary>
/// Five placements; All is 0, the value of an unset field.
/// </summary>
public enum FillPlacement
{
	All,
	Top,
	Bottom,
	Left,
	Right
}
