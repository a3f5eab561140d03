// Stand-in for Android.Graphics.Canvas (Mono.Android): what a view draws on. Nothing is drawn here.
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/Canvas", DoNotGenerateAcw = true)]
    public class Canvas : Java.Lang.Object
    {
        public Canvas ()
        {
        }

        public Canvas (Bitmap bitmap)
        {
        }
    }
}
