/// <summary>
/// Per SceneLook.Button, a UI_Button click goes to the ISimpleEvent on its object.
/// </summary>
public interface ISimpleEvent
{
	string HandlerName { get; }
	void HandleEvent();
}
