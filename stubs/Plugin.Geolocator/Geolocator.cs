// Stand-in for Plugin.Geolocator: the stand-in device supports geolocation and has it switched on; the
// host may switch it off with IsGeolocationEnabled. Positions come from MvvmCross's location watcher, not
// from here.
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        bool IsGeolocationEnabled { get; }
    }
}

namespace Plugin.Geolocator
{
    public class StandInGeolocator : IGeolocator
    {
        public bool IsGeolocationEnabled { get; set; } = true;
    }

    public static class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static IGeolocator Current { get; } = new StandInGeolocator();
    }
}
