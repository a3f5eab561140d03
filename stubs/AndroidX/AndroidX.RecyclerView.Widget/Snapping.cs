// Stand-in for AndroidX.RecyclerView.Widget's snapping and smooth scrolling (AndroidX RecyclerView):
// SnapHelper, RecyclerView.SmoothScroller, LinearSmoothScroller and OrientationHelper. Nothing scrolls
// or is laid out here: a snap helper keeps the recycler it is attached to, a scroller's speed and
// timing are Android's arithmetic, and a view's decorated edges are its (zero) layout bounds.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        [Register ("androidx/recyclerview/widget/RecyclerView$SmoothScroller", DoNotGenerateAcw = true)]
        public abstract class SmoothScroller : Java.Lang.Object
        {
            protected SmoothScroller ()
            {
            }

            internal int TargetPosition { get; set; } = NoPosition;

            protected abstract void OnStart ();

            protected abstract void OnStop ();

            protected abstract void OnSeekTargetStep (int dx, int dy, State state, Action action);

            protected abstract void OnTargetFound (View targetView, State state, Action action);

            [Register ("androidx/recyclerview/widget/RecyclerView$SmoothScroller$Action", DoNotGenerateAcw = true)]
            public class Action : Java.Lang.Object
            {
                internal int Dx { get; set; }

                internal int Dy { get; set; }

                internal int Duration { get; set; }

                internal Android.Views.Animations.IInterpolator Interpolator { get; set; }

                public void Update (int dx, int dy, int duration, Android.Views.Animations.IInterpolator interpolator)
                {
                    Dx = dx;
                    Dy = dy;
                    Duration = duration;
                    Interpolator = interpolator;
                }
            }

            [Register ("androidx/recyclerview/widget/RecyclerView$SmoothScroller$ScrollVectorProvider", "", "AndroidX.RecyclerView.Widget.RecyclerView/SmoothScroller/IScrollVectorProviderInvoker")]
            public interface IScrollVectorProvider : IJavaObject
            {
                Android.Graphics.PointF ComputeScrollVectorForPosition (int targetPosition);
            }
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$OnFlingListener", DoNotGenerateAcw = true)]
        public abstract class OnFlingListener : Java.Lang.Object
        {
            public abstract bool OnFling (int velocityX, int velocityY);
        }

        /// <summary>
        /// Does nothing in this stub, whereas the real recycler starts a smooth scroll by dx and
        /// dy.
        /// </summary>
        public virtual void SmoothScrollBy (int dx, int dy, Android.Views.Animations.IInterpolator interpolator)
        {
        }

        internal virtual void SetOnFlingListener (OnFlingListener listener) => onFlingListener = listener;

        OnFlingListener onFlingListener;
    }

    [Register ("androidx/recyclerview/widget/LinearSmoothScroller", DoNotGenerateAcw = true)]
    public class LinearSmoothScroller : RecyclerView.SmoothScroller
    {
        const float MillisecondsPerInch = 25f;

        readonly DisplayMetrics metrics;

        public LinearSmoothScroller (Context context)
        {
            metrics = context?.Resources?.DisplayMetrics ?? new DisplayMetrics ();
        }

        protected override void OnStart ()
        {
        }

        protected override void OnStop ()
        {
        }

        protected override void OnSeekTargetStep (int dx, int dy, RecyclerView.State state, Action action)
        {
        }

        /// <summary>
        /// Leaves the action untouched in this stub. AndroidX works out the distance that brings
        /// the target view into place and updates the action with it and a decelerating duration.
        /// </summary>
        protected override void OnTargetFound (View targetView, RecyclerView.State state, Action action)
        {
        }

        protected virtual float CalculateSpeedPerPixel (DisplayMetrics displayMetrics) => MillisecondsPerInch / displayMetrics.DensityDpi;

        internal virtual int CalculateTimeForScrolling (int dx) => (int) Math.Ceiling (Math.Abs (dx) * CalculateSpeedPerPixel (metrics));

        protected virtual int CalculateTimeForDeceleration (int dx) => (int) Math.Ceiling (CalculateTimeForScrolling (dx) / .3356);
    }

    [Register ("androidx/recyclerview/widget/SnapHelper", DoNotGenerateAcw = true)]
    public abstract class SnapHelper : RecyclerView.OnFlingListener
    {
        protected SnapHelper ()
        {
        }

        internal RecyclerView AttachedRecyclerView { get; private set; }

        public virtual void AttachToRecyclerView (RecyclerView recyclerView)
        {
            if (AttachedRecyclerView == recyclerView)
                return;
            if (AttachedRecyclerView != null)
                AttachedRecyclerView.SetOnFlingListener (null);
            AttachedRecyclerView = recyclerView;
            // In this stub any fling listener already on the recycler is simply replaced. AndroidX
            // throws IllegalStateException in that case, and on attaching it also adds a scroll
            // listener and snaps the current view.
            recyclerView?.SetOnFlingListener (this);
        }

        public override bool OnFling (int velocityX, int velocityY)
        {
            var layoutManager = AttachedRecyclerView?.GetLayoutManager ();
            if (layoutManager == null)
                return false;
            var scroller = CreateScroller (layoutManager);
            if (scroller == null)
                return false;
            var target = FindTargetSnapPosition (layoutManager, velocityX, velocityY);
            if (target == RecyclerView.NoPosition)
                return false;
            // In this stub the target is only recorded on the scroller. AndroidX also requires the
            // fling to exceed the recycler's minimum fling velocity and then starts the scroller
            // through the layout manager.
            scroller.TargetPosition = target;
            return true;
        }

        public abstract int[] CalculateDistanceToFinalSnap (RecyclerView.LayoutManager layoutManager, View targetView);

        public abstract View FindSnapView (RecyclerView.LayoutManager layoutManager);

        public abstract int FindTargetSnapPosition (RecyclerView.LayoutManager layoutManager, int velocityX, int velocityY);

        protected virtual RecyclerView.SmoothScroller CreateScroller (RecyclerView.LayoutManager layoutManager) => null;
    }

    [Register ("androidx/recyclerview/widget/OrientationHelper", DoNotGenerateAcw = true)]
    public abstract class OrientationHelper : Java.Lang.Object
    {
        readonly bool horizontal;

        OrientationHelper (RecyclerView.LayoutManager layoutManager, bool horizontal)
        {
            LayoutManager = layoutManager;
            this.horizontal = horizontal;
        }

        internal RecyclerView.LayoutManager LayoutManager { get; }

        public static OrientationHelper CreateHorizontalHelper (RecyclerView.LayoutManager layoutManager) => new Plain (layoutManager, true);

        public static OrientationHelper CreateVerticalHelper (RecyclerView.LayoutManager layoutManager) => new Plain (layoutManager, false);

        /// <summary>Nothing is laid out: a view's edges are at 0.</summary>
        public virtual int GetDecoratedStart (View view) => 0;

        /// <summary>Nothing is laid out: a view's edges are at its (zero) size.</summary>
        public virtual int GetDecoratedEnd (View view) => horizontal ? view?.Width ?? 0 : view?.Height ?? 0;

        sealed class Plain : OrientationHelper
        {
            public Plain (RecyclerView.LayoutManager layoutManager, bool horizontal)
                : base (layoutManager, horizontal)
            {
            }
        }
    }
}
