using Android.Graphics;
using Java.IO;

namespace LorveNex.Droid.Helpers
{
    //this needs to be global due to shelved task deserialization being instantiated from different activities
    public static class PictureInfo
    {
        /// <summary>
        /// Shared mutable state for the picture in progress; any activity may overwrite it.
        /// </summary>
        public static File _file;
        public static File _dir;
        public static File _temp;
        public static Bitmap bitmap;
    }
}
