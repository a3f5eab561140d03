// Stand-in for Android.Graphics.Rect and RectF (Mono.Android): rectangles. A RectF keeps its four edges as
// made; a Rect is only passed along (no decoder fills it here).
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

        internal float Left { get; set; }
        internal float Top { get; set; }
        internal float Right { get; set; }
        internal float Bottom { get; set; }

        public float CenterX () => (Left + Right) / 2;

        public float CenterY () => (Top + Bottom) / 2;

        internal void Set (float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
