/*
 * Draws a filled circle in a custom Android view, using the colour held in DotColor. Setting a new
 * colour invalidates the view, so OnDraw repaints the dot in that colour.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace LorveNex.Droid.UI.Challenges
{
    public class StatusDot : View
    {
        private Color _color = Color.Transparent;

        public Color DotColor
        {
            get { return _color; }
            set {
                // An unchanged colour returns early and triggers no redraw.
                if (_color == value) return;
                _color = value;
                Invalidate();
            }
        }

        public StatusDot(Context context) : base(context) { }

        public StatusDot(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public StatusDot(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle) { }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // Integer half of the canvas width serves as both centre coordinates and radius, so
            // the dot fills a square view: width 21 gives d = 10, a circle of radius 10 at (10,
            // 10).
            var d = canvas.Width / 2;
            DrawCircle(canvas, d, d, d, DotColor);
        }

        private static void DrawCircle(Canvas canvas, float x, float y, float radius, Color color)
        {
            canvas.DrawColor(Color.Transparent);
            var paint = new Paint();
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = color;
            canvas.DrawCircle(x, y, radius, paint);
        }
    }
}
