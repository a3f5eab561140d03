// Stand-in for AndroidX.AppCompat.App.AppCompatDelegate (AndroidX AppCompat): the app-wide AppCompat
// settings. It keeps the night mode the code sets.
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    [Register ("androidx/appcompat/app/AppCompatDelegate", DoNotGenerateAcw = true)]
    public abstract class AppCompatDelegate : Java.Lang.Object
    {
        internal const int ModeNightFollowSystem = -1;
        public const int ModeNightNo = 1;

        public static int DefaultNightMode { get; set; } = ModeNightFollowSystem;
    }
}
