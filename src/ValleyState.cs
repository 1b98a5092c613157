/// <summary>
/// State of the valley hub, by whether "00_ORIGINS" is complete: Incomplete is the City, Complete
/// the Valley.
/// </summary>
public enum ValleyState
{
	Incomplete,
	Complete,
	City = Incomplete,
	Valley = Complete
}
