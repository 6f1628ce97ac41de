/// <summary>
/// None is 0, so an unset field of this type holds None.
/// </summary>
public enum ScaleTracking
{
	None,
	kContainerHorizontal,
	kContainerVertical
}
