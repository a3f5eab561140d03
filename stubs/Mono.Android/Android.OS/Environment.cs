// Stand-in for Android.OS's Environment and Build (Mono.Android). There is no device here: the data
// directory is this machine's application-data folder, the directory names are Android's own, and the
// platform version is none (SDK 0, "unknown" device).
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/Environment", DoNotGenerateAcw = true)]
    public class Environment : Java.Lang.Object
    {
        public static string DirectoryPictures => "Pictures";

        public static Java.IO.File DataDirectory => new Java.IO.File (System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create));
    }

    [Register ("android/os/Build", DoNotGenerateAcw = true)]
    public class Build : Java.Lang.Object
    {
        public static string Model => "unknown";
        public static string Brand => "unknown";

        [Register ("android/os/Build$VERSION", DoNotGenerateAcw = true)]
        public class VERSION : Java.Lang.Object
        {
            /// <summary>No Android platform is here: version 0, below every version the code checks for.</summary>
            public static BuildVersionCodes SdkInt => 0;

            public static string Release => "unknown";
        }
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33,
    }

    [Register ("android/os/ParcelUuid", DoNotGenerateAcw = true)]
    public sealed class ParcelUuid : Java.Lang.Object, IParcelable
    {
        public ParcelUuid (Java.Util.UUID uuid)
        {
            Uuid = uuid;
        }

        internal Java.Util.UUID Uuid { get; }

        public override string ToString () => Uuid.ToString ();

        public override bool Equals (object obj) => obj is ParcelUuid other && Equals (other.Uuid, Uuid);

        public override int GetHashCode () => Uuid.GetHashCode ();
    }
}
