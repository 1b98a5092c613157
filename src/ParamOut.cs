/// <summary>
/// What ProgrammableRail drives on its own object: a position axis, the uniform scale or the
/// material alpha.
/// </summary>
public enum ParamOut
{
	X,
	Y,
	Z,
	Size,
	Alpha
}
