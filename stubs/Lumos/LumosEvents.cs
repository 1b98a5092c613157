// Stand-in for the Lumos analytics events: writes each posted event to the console.
public static class LumosEvents
{
    public static void Post(string name, float? value = null)
    {
        System.Console.WriteLine(value.HasValue ? "Lumos event: " + name + " = " + value.Value : "Lumos event: " + name);
    }
}
