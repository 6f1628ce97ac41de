/// <summary>
/// UI_ScrollingContainer answers true while its content can still scroll that way.
/// </summary>
public interface IDirectionHintProvider
{
	bool IsValidDirection(UI_DirectionHint.Direction direction);
}
