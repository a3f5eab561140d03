// Stand-in for Android.Graphics.Point and PointF (Mono.Android): a point, its coordinates as set.
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/Point", DoNotGenerateAcw = true)]
    public class Point : Java.Lang.Object
    {
        public Point ()
        {
        }

        public Point (int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public void Set (int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    [Register ("android/graphics/PointF", DoNotGenerateAcw = true)]
    public class PointF : Java.Lang.Object
    {
        public PointF ()
        {
        }

        public PointF (float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public void Set (float x, float y)
        {
            X = x;
            Y = y;
        }

        public float Length () => (float) System.Math.Sqrt (X * X + Y * Y);
    }
}
