/*
 * Android renderer registered for every Xamarin.Forms SwipeView that decides whether a touch
 * gesture belongs to the swipe or to scrolling children. DispatchTouchEvent records the touch-down
 * point in device-independent pixels. OnInterceptTouchEvent and OnTouchEvent then measure later
 * positions against that point. A move is taken as a swipe only if it passes a minimum distance,
 * its dominant direction has swipe items, and the base renderer agrees to intercept. Both
 * base-renderer checks are called by reflection.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.Views;
using LorveNex.Droid.FormsRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SwipeViewRenderer = Xamarin.Forms.Platform.Android.SwipeViewRenderer;

[assembly: ExportRenderer(typeof(SwipeView), typeof(DroidCustomSwipeViewRenderer))]

namespace LorveNex.Droid.FormsRenderers
{
    public class DroidCustomSwipeViewRenderer : SwipeViewRenderer
    {
        /// <summary>
        /// Pixels per dp, set when an element is attached; raw touch coordinates are divided by it
        /// so all distances are in dp.
        /// </summary>
        private float _density;

        /// <summary>
        /// Stays null until the first Down event, and until then no gesture is intercepted.
        /// </summary>
        private PointF _initialPoint;
        private const float SwipeMinimumDelta = 10; // device-independent pixels

        public DroidCustomSwipeViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SwipeView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                _density = Resources.DisplayMetrics.Density;
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Move events that are not judged a swipe are consumed here and never reach the base
            // swipe handling.
            if (e.Action == MotionEventActions.Move && !ShouldInterceptTouch(e))
                return true;
            return base.OnTouchEvent(e);
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                // The start point is captured at dispatch time, before any intercept or touch
                // handling, so every later Move event in the gesture is measured against it.
                _initialPoint = new PointF(e.GetX() / _density, e.GetY() / _density);
            }

            return base.DispatchTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            return ShouldInterceptTouch(e);
        }

        bool ShouldInterceptTouch(MotionEvent e)
        {
            if (_initialPoint == null) return false;

            var p = new Xamarin.Forms.Point(e.GetX() / _density, e.GetY() / _density);
            var distanceX = p.X - _initialPoint.X;
            var distanceY = p.Y - _initialPoint.Y;

            // For example, a start of (100,100) and a move to (104,107) gives deltas of 4 and 7
            // dp, both under 10, so the touch is not intercepted yet.
            if (Math.Abs(distanceX) < SwipeMinimumDelta && Math.Abs(distanceY) < SwipeMinimumDelta)
            {
                // Both the horizontal and vertical deltas are too small.
                return false;
            }

            SwipeDirection swipeDirection;
            // The larger absolute delta sets the axis and its sign sets the direction. For
            // example, a start of (100,100) and a move to (105,130) gives dx=5 and dy=30, so the
            // direction is Down.
            if (Math.Abs(distanceX) > Math.Abs(distanceY))
            {
                // We're swiping horizontally.
                swipeDirection = (distanceX > 0) ? SwipeDirection.Right : SwipeDirection.Left;
            }
            else
            {
                // We're swiping vertically.
                swipeDirection = (distanceY > 0) ? SwipeDirection.Down : SwipeDirection.Up;
            }

            SwipeItems swipeItems = null;
            var baseType = GetType().BaseType;
            if (baseType != null)
            {
                // Finds the public instance method GetSwipeItemsByDirection(SwipeDirection) on the
                // immediate base type and invokes it on this renderer to get the items configured
                // for that direction.
                var getSwipeItemsByDirectionMethodInfo = baseType.GetMethod("GetSwipeItemsByDirection",
                    BindingFlags.Instance | BindingFlags.Public,
                    null, new[] { typeof(SwipeDirection) }, null);

                swipeItems = (SwipeItems) getSwipeItemsByDirectionMethodInfo.Invoke(this, new object[] {swipeDirection});
            }

            // Without items on that side the gesture cannot open anything, so it is left to the
            // children.
            if (swipeItems == null || swipeItems.Count == 0)
            {
                // There aren't SwipeItems for this SwipeDirection.
                return false;
            }

            var shouldInterceptScrollChildrenTouchMethodInfo = baseType.GetMethod(
                "ShouldInterceptScrollChildrenTouch",
                BindingFlags.Instance | BindingFlags.Public,
                null, new[] {typeof(SwipeDirection)}, null);

            // The final decision comes from the base renderer's public
            // ShouldInterceptScrollChildrenTouch, called the same reflective way with the chosen
            // direction.
            var shouldInterceptScrollChildrenTouch = (bool) shouldInterceptScrollChildrenTouchMethodInfo.Invoke(this,
                new object[] {swipeDirection});

            return shouldInterceptScrollChildrenTouch;
        }
    }
}
