// Stand-in for Android.Graphics.Canvas (Mono.Android): what a view draws on. Nothing is drawn here:
// the draw calls do nothing, and as nothing is laid out a canvas has no size (0).
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/Canvas", DoNotGenerateAcw = true)]
    public class Canvas : Java.Lang.Object
    {
        int saveCount = 1;

        public int Width { get; }

        public int Height { get; }

        public int Save () => saveCount++;

        public void Restore ()
        {
            if (saveCount > 1)
                saveCount--;
        }

        public void Translate (float dx, float dy)
        {
        }

        public void Scale (float sx, float sy, float px, float py)
        {
        }

        public void DrawColor (Color color)
        {
        }

        public void DrawCircle (float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawText (string text, float x, float y, Paint paint)
        {
        }

        public void DrawArc (RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
        }

        public void DrawBitmap (Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        public void DrawRect (float left, float top, float right, float bottom, Paint paint)
        {
        }

        public void DrawRoundRect (RectF rect, float rx, float ry, Paint paint)
        {
        }

        public void DrawLine (float startX, float startY, float stopX, float stopY, Paint paint)
        {
        }
    }
}
