/*
 * Draws a text view over a filled circle with a colored ring, sized from the larger of the view's
 * two sides. Colors are set through properties and the ring width through either SetStrokeWidth
 * overload.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.Views.Subviews
{
    public class CircularTextView : TextView
    {
        public Color StrokeColor { get; set; }
        public Color SolidColorNew { get; set; }
        public Color TextColor { get; set; }
        private float _strokeWidth = 10;


        public CircularTextView(Context context) : base(context)
        {
        }

        public CircularTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CircularTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public void SetStrokeWidth(float width)
        {
            // The value is treated as scaled pixels and converted to device pixels.
            _strokeWidth = Context.SPToPixels(width);
        }

        public void SetStrokeWidth(ComplexUnitType unit, float width)
        {
            _strokeWidth = TypedValue.ApplyDimension(unit, width, Context.Resources.DisplayMetrics);
        }

        protected override void OnDraw(Canvas canvas)
        {

            var c = new Paint();
            c.Color = SolidColorNew;
            c.Flags = PaintFlags.AntiAlias;

            var n = new Paint();
            n.Color = StrokeColor;
            n.Flags = PaintFlags.AntiAlias;

            int height = Height;
            int width = Width;
            // Example: a 40 by 30 view gives diameter 40 and radius 20; with the default 10 pixel
            // ring the inner fill has radius 10.
            int diameter = height > width ? height : width;
            int radius = diameter / 2;

            SetHeight(diameter);
            SetWidth(diameter);
            // The full-size circle is painted first and the smaller fill over it, so only a band
            // of width _strokeWidth stays visible; the text is drawn last, on top.
            canvas.DrawCircle(diameter / 2, diameter / 2, radius, n); //border
            canvas.DrawCircle(diameter / 2, diameter / 2, radius - _strokeWidth, c);
            base.OnDraw(canvas);
        }
    }
}
