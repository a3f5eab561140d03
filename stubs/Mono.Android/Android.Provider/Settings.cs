// Stand-in for Android.Provider.Settings (Mono.Android): the names of the system settings screens'
// intents (Android's own strings).
using Android.Runtime;

namespace Android.Provider
{
    [Register ("android/provider/Settings", DoNotGenerateAcw = true)]
    public sealed class Settings : Java.Lang.Object
    {
        Settings ()
        {
        }

        public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";
    }
}
