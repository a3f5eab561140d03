/*
 * Draws a page indicator for a ViewPager. SetViewPager registers this view as the pager's
 * page-change listener, so each OnPageSelected updates the current page and redraws. The other
 * scroll callbacks are only passed on to the listener set through SetOnPageChangeListener. The dot
 * count is read from the pager's adapter at draw time, so adapter changes show on the next redraw.
 * Radius starts at 0, and Android draws nothing for a circle whose radius is not positive.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace LorveNex.Droid.Views.Subviews
{
    /// <summary>
    /// A row of outlined dots, one per page of the pager it follows, with the current page's dot
    /// filled.
    /// </summary>
    public class CirclePagerIndicator : View, IPageIndicator
    {
        /// <summary>
        /// These two paints are shared by every dot. The fill paint marks the current page, and the
        /// stroke paint outlines all dots; anti-aliasing smooths the circle edges.
        /// </summary>
        readonly Paint _fillPaint = new Paint(PaintFlags.AntiAlias);
        readonly Paint _strokePaint = new Paint(PaintFlags.AntiAlias);
        ViewPager _viewPager;
        ViewPager.IOnPageChangeListener _listener;
        /// <summary>
        /// Index of the filled dot, kept in step with the pager by OnPageSelected and SetViewPager.
        /// </summary>
        int _currentPage;
        float _radius;

        public CirclePagerIndicator(Context context) : base(context)
        {
            Initialize();
        }

        public CirclePagerIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Fixes each paint's role once: one only fills and the other only outlines.
            _fillPaint.SetStyle(Paint.Style.Fill);
            _strokePaint.SetStyle(Paint.Style.Stroke);
        }

        public float Radius
        {
            get => _radius;
            // Every visual property redraws on set, so changes show without an explicit
            // Invalidate.
            set { _radius = value; Invalidate(); }
        }

        public float StrokeWidth
        {
            get => _strokePaint.StrokeWidth;
            set { _strokePaint.StrokeWidth = value; Invalidate(); }
        }

        public Color FillColor
        {
            get => _fillPaint.Color;
            set { _fillPaint.Color = value; Invalidate(); }
        }

        public Color StrokeColor
        {
            get => _strokePaint.Color;
            set { _strokePaint.Color = value; Invalidate(); }
        }

        public int CurrentItem
        {
            get => _currentPage;
            set
            {
                // With a pager attached, the pager is moved too; without one, only the drawn dot
                // changes.
                if (_viewPager != null)
                    _viewPager.CurrentItem = value;
                _currentPage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Attaching the same pager again (after its adapter changed) only redraws.
        /// </summary>
        public void SetViewPager(ViewPager view)
        {
            if (_viewPager != view)
            {
                // Detaches from the previous pager first so it stops driving this indicator. The
                // view argument must not be null, since its methods are called directly.
                _viewPager?.RemoveOnPageChangeListener(this);
                view.AddOnPageChangeListener(this);
                _viewPager = view;
            }
            // Reads the pager's position even when the pager is unchanged, so a reattach picks up
            // any move made meanwhile.
            _currentPage = view.CurrentItem;
            Invalidate();
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            // Goes through CurrentItem so the pager moves as well as the dot.
            CurrentItem = initialPosition;
        }

        public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener)
        {
            // Only one listener is kept; a new call replaces the old one, and null stops
            // forwarding.
            _listener = listener;
        }

        public void NotifyDataSetChanged()
        {
            Invalidate();
        }

        public void OnPageScrollStateChanged(int state)
        {
            _listener?.OnPageScrollStateChanged(state);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            _listener?.OnPageScrolled(position, positionOffset, positionOffsetPixels);
        }

        public void OnPageSelected(int position)
        {
            // Set before Invalidate so the next draw fills the new page's dot; the forwarded
            // listener is told afterwards.
            _currentPage = position;
            Invalidate();
            _listener?.OnPageSelected(position);
        }

        /// <summary>
        /// Dots are one diameter apart, centred in the space inside the padding.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // No pager, no adapter or zero pages all draw nothing.
            var count = _viewPager?.Adapter?.Count ?? 0;
            if (count == 0)
                return;

            // Centre-to-centre spacing is four radii, and each dot spans two radii.
            var step = _radius * 4;
            var innerWidth = Width - PaddingLeft - PaddingRight;
            // Centres the run of dots. For example, 3 pages with radius 5, inner width 100 and
            // left padding 10 give step 20 and a span of 40. FirstX is then 10 + 30 = 40, so the
            // dots sit at 40, 60 and 80.
            var firstX = PaddingLeft + (innerWidth - step * (count - 1)) / 2f;
            // The vertical centre of the area between the top and bottom padding.
            var centreY = PaddingTop + (Height - PaddingTop - PaddingBottom) / 2f;

            for (var i = 0; i < count; i++)
            {
                var x = firstX + step * i;
                // Only the current page gets a fill; a _currentPage outside the page range fills
                // no dot.
                if (i == _currentPage)
                    canvas.DrawCircle(x, centreY, _radius, _fillPaint);
                // Every dot, filled or not, gets its outline drawn on top.
                canvas.DrawCircle(x, centreY, _radius, _strokePaint);
            }
        }
    }
}
