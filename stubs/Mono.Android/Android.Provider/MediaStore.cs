// Stand-in for Android.Provider.MediaStore (Mono.Android): the names of the media store's intents,
// extras and content URIs (Android's own strings).
using Android.Runtime;

namespace Android.Provider
{
    /// <summary>
    /// Holds only the image-capture action, the output extra and the external images URI, each with
    /// Android's own value.
    /// </summary>
    [Register ("android/provider/MediaStore", DoNotGenerateAcw = true)]
    public sealed class MediaStore : Java.Lang.Object
    {
        MediaStore ()
        {
        }

        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        [Register ("android/provider/MediaStore$Images", DoNotGenerateAcw = true)]
        public sealed class Images : Java.Lang.Object
        {
            Images ()
            {
            }

            [Register ("android/provider/MediaStore$Images$Media", DoNotGenerateAcw = true)]
            public sealed class Media : Java.Lang.Object
            {
                Media ()
                {
                }

                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse ("content://media/external/images/media");
            }
        }
    }
}
