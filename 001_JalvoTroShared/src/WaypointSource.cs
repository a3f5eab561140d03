/*
 * The sources a waypoint can come from, with explicit values 0 through 20 and no gaps; Imported is
 * zero and therefore the default.
 */
namespace JalvoTro.Shared
{
    public enum WaypointSource
    {
        Imported = 0,
        Web = 1,
        InApp = 2,
        Bullseye = 3,
        Tracker = 4,
        AppleWatch = 5,
        VirtualRod = 6,
        Ralvitor = 7,
        App = 8,
        Mobile = 9,
        Flic = 10,
        ParkBrake = 11,
        CanWaterApp = 12,
        iOS = 13,
        Android = 14,
        Windows = 15,
        MapTap = 16,
        AddCatchNotification = 17,
        AddCatchRepeatNotification = 18,
        AddCatchRepeat = 19,
        AddCatchQuick = 20

    }
}
