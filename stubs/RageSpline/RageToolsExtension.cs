// Stand-in for RageTools' SmartDestroy extension: destroys the given object.
public static class RageToolsExtension
{
    public static void SmartDestroy(this UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}
