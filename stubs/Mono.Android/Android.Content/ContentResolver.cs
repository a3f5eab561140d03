// Stand-in for Android.Content.ContentResolver (Mono.Android): reads content by URI. No content providers
// are here: a file:// URI is opened from this machine's files; any other URI is not found (as Android
// answers for a provider it does not have), and a query finds no provider (null).
using System.IO;
using Android.Database;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/ContentResolver", DoNotGenerateAcw = true)]
    public class ContentResolver : Java.Lang.Object
    {
        internal static ContentResolver Instance { get; } = new ContentResolver ();

        ContentResolver ()
        {
        }

        public Stream OpenInputStream (Android.Net.Uri uri)
        {
            if (uri.Scheme == "file")
                return System.IO.File.OpenRead (uri.Path);
            throw new Java.IO.FileNotFoundException ("No content provider: " + uri);
        }

        public ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }
}
