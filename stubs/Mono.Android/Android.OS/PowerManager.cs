// Stand-in for Android.OS.PowerManager (Mono.Android): the device's power state. There is no screen
// here, so the device is not interactive until the device's part (a test) turns its screen on.
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/PowerManager", DoNotGenerateAcw = true)]
    public sealed class PowerManager : Java.Lang.Object
    {
        internal static PowerManager Instance { get; } = new PowerManager ();

        PowerManager ()
        {
        }

        public bool IsInteractive { get; set; }
    }
}
