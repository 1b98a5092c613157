/// <summary>
/// The position axis ProgrammableRail reads from its input transform.
/// </summary>
public enum ParamIn
{
	X,
	Y,
	Z
}
