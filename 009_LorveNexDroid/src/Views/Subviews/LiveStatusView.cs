/*
 * Shows a live-status pill: an inflated layout with an icon and a label, over a translucent
 * rounded background that the view paints itself. IsLive switches the label text and the icon
 * color, and any finger lift on the pill runs OnTapped. LiveStatusIcon draws a centre dot with a
 * pair of arcs on each side, scales stroke and radii from its width, and redraws whenever its
 * color or layout changes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.Extensions;
using MvvmCross.Platforms.Android.Binding.Views;
using Math = System.Math;

namespace LorveNex.Droid.Views.Subviews
{
    public class LiveStatusView : LinearLayout
    {
        private LiveStatusIcon _icon;
        private TextView _label;
        private bool _isLive;
        private Paint _backgroundPaint;

        public bool IsLive
        {
            get => _isLive;
            set
            {
                _isLive = value;
                // The icon and label come from Initialize, which every constructor calls, so they
                // exist before this setter can run.
                _label.Text = _isLive ? "Live" : "Go Live";
                _icon.Color = _isLive ? Color.Green : Color.Red;
            }
        }

        public System.Windows.Input.ICommand OnTapped { get; set; }

        public LiveStatusView(Context context) : base(context)
        {
            Initialize(context);
        }

        public LiveStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public LiveStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            var inflater = LayoutInflater.From(context);
            inflater.Inflate(Resource.Layout.local_live_status_view, this);

            _icon = FindViewById<LiveStatusIcon>(Resource.Id.local_live_status_icon);
            _label = FindViewById<TextView>(Resource.Id.local_live_status_label);

            // ViewGroups skip OnDraw by default; turning that off lets the background below be
            // painted.
            SetWillNotDraw(false);

            _backgroundPaint = new Paint();
            // The static color is already set here, because static initializers run before any
            // instance constructor.
            _backgroundPaint.Color = _backgroundColor;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            RectF rect = new RectF(0, 0, canvas.Width, canvas.Height);
            // A ViewGroup draws its children after OnDraw, so this rectangle lies behind the icon
            // and label; both corner radii are half the width.
            canvas.DrawRoundRect(rect, canvas.Width / 2f, canvas.Width / 2f, _backgroundPaint);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Claiming every touch keeps the children from receiving any, so the whole pill acts
            // as one button.
            return true;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Returning true for the down event keeps the gesture coming here, and OnTapped runs
            // on the lift with a null argument even if the finger moved off the view.
            if (e.Action == MotionEventActions.Up)
            {
                OnTapped?.Execute(null);
            }
            return true;
        }

        private static readonly Color _backgroundColor = new Color(24, 24, 24, 178);
    }

    public class LiveStatusIcon : View
    {
        private const float _iconRatio = 1.38f;
        /// <summary>
        /// At 100 pixels wide this gives a stroke of about 6 pixels.
        /// </summary>
        private const float _strokeToWidthRatio = 0.060386f;
        private Color _color = Color.Red;

        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                Invalidate();
            }
        }
        private Paint _dotPaint = new Paint();
        private Paint _arcPaint = new Paint();

        public LiveStatusIcon(Context context) : base(context)
        {
            Initialize();
        }

        public LiveStatusIcon(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public LiveStatusIcon(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            _dotPaint.AntiAlias = true;
            _dotPaint.SetStyle(Paint.Style.Fill); // Make the dot filled

            _arcPaint.AntiAlias = true;
            _arcPaint.StrokeCap = Paint.Cap.Round; // Round the ends of the arcs
            _arcPaint.SetStyle(Paint.Style.Stroke);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            Invalidate(); // Redraw on layout change
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var strokeWidth = _strokeToWidthRatio * canvas.Width;
            _dotPaint.StrokeWidth = strokeWidth;
            _arcPaint.StrokeWidth = strokeWidth;

            // Calculate dimensions
            RectF rect = new RectF(0, 0, canvas.Width, canvas.Height);
            _dotPaint.Color = Color;
            _arcPaint.Color = Color;

            // Radius comes from the width alone, inset by half a stroke and 3 more pixels so the
            // rounded arc ends stay inside. At width 100: stroke about 6.04, radius about 43.98,
            // small radius about 21.99.
            float radius = rect.CenterX() - strokeWidth / 2 - 3;
            float smallRadius = radius / 2;

            // Bounding boxes for arcs
            RectF largeArcRect = new RectF(rect.CenterX() - radius, rect.CenterY() - radius,
                                           rect.CenterX() + radius, rect.CenterY() + radius);
            RectF smallArcRect = new RectF(rect.CenterX() - smallRadius, rect.CenterY() - smallRadius,
                                           rect.CenterX() + smallRadius, rect.CenterY() + smallRadius);

            //Source of geometry magic: https://en.wikipedia.org/wiki/Tangent_lines_to_circles

            float opposite = radius / _iconRatio;
            float adjacent = (float)Math.Sqrt(radius * radius - opposite * opposite);
            // The angles depend only on _iconRatio: sin(a1) is 1/1.38, about 0.725, so a1 is about
            // -46.4 degrees, a2 about 133.6 and each sweep about 92.9, centring one arc on the
            // right of the dot and one on the left.
            float a1 = -(float)Math.Atan2(opposite, adjacent);
            float a2 = a1 + (float)Math.PI;
            float ad = -2 * a1;

            // Drawing dot and arcs
            canvas.DrawCircle(rect.CenterX(), rect.CenterY(), strokeWidth, _dotPaint);
            canvas.DrawArc(largeArcRect, a1.ToDegrees(), ad.ToDegrees(), false, _arcPaint);
            canvas.DrawArc(largeArcRect, a2.ToDegrees(), ad.ToDegrees(), false, _arcPaint);
            canvas.DrawArc(smallArcRect, a1.ToDegrees(), ad.ToDegrees(), false, _arcPaint);
            canvas.DrawArc(smallArcRect, a2.ToDegrees(), ad.ToDegrees(), false, _arcPaint);
        }
    }
}
