// Stand-in for Android.Graphics.Rect and RectF (Mono.Android): a rectangle, its four edges as set.
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/Rect", DoNotGenerateAcw = true)]
    public sealed class Rect : Java.Lang.Object
    {
    }

    [Register ("android/graphics/RectF", DoNotGenerateAcw = true)]
    public sealed class RectF : Java.Lang.Object
    {
        public RectF (float left, float top, float right, float bottom)
        {
            Set (left, top, right, bottom);
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public float CenterX () => (Left + Right) / 2;

        public float CenterY () => (Top + Bottom) / 2;

        public void Set (float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
