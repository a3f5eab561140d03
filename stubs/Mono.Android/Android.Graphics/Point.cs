// Stand-in for Android.Graphics.Point and PointF (Mono.Android): a point, its coordinates as set.
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/PointF", DoNotGenerateAcw = true)]
    public class PointF : Java.Lang.Object
    {
        public PointF (float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }
}
