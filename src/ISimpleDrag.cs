/// <summary>
/// A pair of calls with no arguments and no result.
/// </summary>
public interface ISimpleDrag
{
	void StartEvent();
	void StopEvent();
}
