// Imported by ResetTransform and Respawner, which call nothing from it.
namespace ExtensionMethods
{
	public static class ExtensionMethods
	{
	}
}
