// Stand-in for Android.Content.PM.PackageManager (Mono.Android): what the device has installed and
// supports. There is no device here: no system feature is present, and the only package installed is
// the app itself, as its manifest describes it (see Application).
using Android.Runtime;

namespace Android.Content.PM
{
    [Register ("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
    public abstract class PackageManager : Java.Lang.Object
    {
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";

        internal static PackageManager Instance { get; } = new None ();

        /// <summary>
        /// No system feature is ever reported, so FeatureBluetoothLe is absent here even where
        /// Android would report it for a device with Bluetooth LE.
        /// </summary>
        public bool HasSystemFeature (string name) => false;

        static ApplicationInfo Own (string packageName)
        {
            var own = Android.App.Application.Context?.ApplicationInfo;
            return own?.PackageName != null && own.PackageName == packageName ? own : null;
        }

        internal PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
        {
            // Only the app's own package is found; any other name throws NameNotFoundException,
            // even for a package Android would find installed.
            var own = Own (packageName) ?? throw new NameNotFoundException (packageName);
            return new PackageInfo { PackageName = own.PackageName, VersionName = own.VersionName, ApplicationInfo = own };
        }

        public PackageInfo GetPackageInfo (string packageName, int flags) => GetPackageInfo (packageName, (PackageInfoFlags) flags);

        /// <summary>The label, or else the package name, as Android falls back.</summary>
        public string GetApplicationLabel (ApplicationInfo info) => info?.NonLocalizedLabel ?? info?.PackageName;

        public Android.Content.Intent GetLaunchIntentForPackage (string packageName)
            => Own (packageName) == null ? null : new Android.Content.Intent (Android.Content.Intent.ActionMain).SetPackage (packageName);

        sealed class None : PackageManager
        {
        }

        [Register ("android/content/pm/PackageManager$NameNotFoundException", DoNotGenerateAcw = true)]
        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException (string name)
                : base (name)
            {
            }
        }
    }

    [Register ("android/content/pm/PackageInfo", DoNotGenerateAcw = true)]
    public class PackageInfo : Java.Lang.Object
    {
        internal string PackageName { get; set; }

        public string VersionName { get; set; }

        internal ApplicationInfo ApplicationInfo { get; set; }
    }

    [Register ("android/content/pm/ApplicationInfo", DoNotGenerateAcw = true)]
    public class ApplicationInfo : Java.Lang.Object
    {
        internal string PackageName { get; set; }

        internal string NonLocalizedLabel { get; set; }

        internal string VersionName { get; set; }
    }

    [System.Flags]
    public enum PackageInfoFlags
    {
    }
}
