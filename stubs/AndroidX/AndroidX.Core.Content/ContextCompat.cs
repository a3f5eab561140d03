// Stand-in for AndroidX.Core.Content (AndroidX Core): ContextCompat and FileProvider. No Android
// resources or permissions are here: a colour is read from the context's resources (which have none,
// see Mono.Android's Resources), no permission is granted, and a file's content URI is the
// content:// form Android's FileProvider gives: the authority, then the path (here the file's whole
// path, which the ContentResolver stand-in opens).
using System;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    [Register ("androidx/core/content/ContextCompat", DoNotGenerateAcw = true)]
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor (Context context, int id) => context.Resources.GetColor (id, null);

        public static Android.Graphics.Drawables.Drawable GetDrawable (Context context, int id) => context.Resources.GetDrawable (id, null);

        /// <summary>No permission is granted on a machine without Android.</summary>
        public static Permission CheckSelfPermission (Context context, string permission) => Permission.Denied;
    }

    [Register ("androidx/core/content/FileProvider", DoNotGenerateAcw = true)]
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile (Context context, string authority, Java.IO.File file)
            => Android.Net.Uri.Parse ("content://" + authority + file.AbsolutePath);
    }
}
