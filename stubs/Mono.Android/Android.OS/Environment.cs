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
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryDownloads => "Download";
        public static string DirectoryDocuments => "Documents";
        public static string DirectoryMovies => "Movies";

        public static Java.IO.File DataDirectory => new Java.IO.File (System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create));

        public static Java.IO.File ExternalStorageDirectory => DataDirectory;

        public static string ExternalStorageState => MediaUnmounted;

        public const string MediaMounted = "mounted";
        public const string MediaUnmounted = "unmounted";
    }

    [Register ("android/os/Build", DoNotGenerateAcw = true)]
    public class Build : Java.Lang.Object
    {
        public static string Manufacturer => "unknown";
        public static string Model => "unknown";
        public static string Brand => "unknown";
        public static string Device => "unknown";
        public static string Product => "unknown";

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
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        SV2 = 32,
        Tiramisu = 33,
        UpsideDownCake = 34,
    }

    [Register ("android/os/ParcelUuid", DoNotGenerateAcw = true)]
    public sealed class ParcelUuid : Java.Lang.Object, IParcelable
    {
        public ParcelUuid (Java.Util.UUID uuid)
        {
            Uuid = uuid;
        }

        public Java.Util.UUID Uuid { get; }

        public static ParcelUuid FromString (string uuid) => new ParcelUuid (Java.Util.UUID.FromString (uuid));

        public override string ToString () => Uuid.ToString ();

        public override bool Equals (object obj) => obj is ParcelUuid other && Equals (other.Uuid, Uuid);

        public override int GetHashCode () => Uuid.GetHashCode ();
    }
}
