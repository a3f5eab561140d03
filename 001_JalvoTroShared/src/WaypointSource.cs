namespace JalvoTro.Shared
{
    /// <summary>
    /// Numbered explicitly from 0, with Imported as the default value.
    /// </summary>
    public enum WaypointSource
    {
        Imported = 0,
        Web = 1,
        InApp = 2,
        Bullseye = 3,
        Tracker = 4,
        AppleWatch = 5,
        VirtualRod = 6,
        Ralvitor = 7

    }
}
