/// <summary>
/// A two-valued enum: Horizontal is 0, the value of an unset field, and Vertical is 1.
/// </summary>
public enum Direction
{
	Horizontal,
	Vertical
}
