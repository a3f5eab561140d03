/*
 * Draws text with an outline by rendering the text view twice per frame, once filled and once
 * stroked in the outline color. Stroke color and width come from the StrokedTextAttrs styleable or
 * from the setters, and widths are held in device pixels. Changing the text color during drawing
 * would normally request another redraw, so Invalidate is suppressed while OnDraw runs.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.Views.Subviews
{
    public class StrokeTextView : TextView
    {
        static int DEFAULT_STROKE_WIDTH = 0;
        int _strokeColor;
        float _strokeWidth;
        private bool isDrawing;
        public StrokeTextView(Context context) : base(context)
        {
        }

        public StrokeTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ReadStrokeAttributes(context, attrs);
        }

        public StrokeTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// This constructor and the two-argument one read the stroke attributes. The others leave the width at 0, so
        /// no outline is drawn until SetStrokeWidth is called.
        /// </summary>
        public StrokeTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            ReadStrokeAttributes(context, attrs);
        }

        private void ReadStrokeAttributes(Context context, IAttributeSet attrs)
        {
            if (attrs != null)
            {
                TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.StrokedTextAttrs);
                // Without a strokeColor attribute the outline uses the current text color.
                _strokeColor = a.GetColor(Resource.Styleable.StrokedTextAttrs_strokeColor, CurrentTextColor);
                _strokeWidth = a.GetFloat(Resource.Styleable.StrokedTextAttrs_strokeWidthSP, DEFAULT_STROKE_WIDTH);
                a.Recycle();
            }
            else
            {
                _strokeColor = CurrentTextColor;
                _strokeWidth = DEFAULT_STROKE_WIDTH;
            }
            // The stored width goes through SetStrokeWidth, so the attribute value is read as
            // scaled pixels and replaced by its pixel size.
            SetStrokeWidth(_strokeWidth);
        }

        public override void Invalidate()
        {
            // SetTextColor inside OnDraw would otherwise queue a new frame, which would draw again
            // and repeat endlessly.
            if (isDrawing)
                return;
            base.Invalidate();
        }

        public void SetStrokeColor(int color)
        {
            _strokeColor = color;
        }

        public void SetStrokeWidth(float width)
        {
            _strokeWidth = Context.SPToPixels(width);
        }

        public void SetStrokeWidth(ComplexUnitType unit, float width)
        {
            _strokeWidth = TypedValue.ApplyDimension(unit, width, Context.Resources.DisplayMetrics);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (_strokeWidth > 0)
            {
                isDrawing = true;
                var paint = Paint;
                // The shared text paint is left in Stroke style after the previous frame, so it is
                // reset to Fill before the first pass.
                paint.SetStyle(Android.Graphics.Paint.Style.Fill);
                base.OnDraw(canvas);

                var originalColor = CurrentTextColor;
                paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
                paint.StrokeWidth = _strokeWidth;
                // Only red, green and blue are copied, so both the outline and the restored text
                // color are drawn fully opaque.
                SetTextColor(Color.Rgb(Color.GetRedComponent(_strokeColor), Color.GetGreenComponent(_strokeColor), Color.GetBlueComponent(_strokeColor)));
                base.OnDraw(canvas);
                SetTextColor(Color.Rgb(Color.GetRedComponent(originalColor), Color.GetGreenComponent(originalColor), Color.GetBlueComponent(originalColor)));

                isDrawing = false;
            }
            else
            {
                base.OnDraw(canvas);
            }
        }
    }
}
