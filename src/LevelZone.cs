/// <summary>
/// Zone flags that make the vehicle's jump a water jump. They are ANDed with
/// SurfaceManager.ZoneType flags, so Water is the same bit there; Boost has a bit of its own.
/// </summary>
public class LevelZone
{
	public enum ZoneType
	{
		Water = (int)SurfaceManager.ZoneType.Water,
		Boost = 32
	}
}
