// Stand-in for AndroidX.RecyclerView.Widget's LinearLayoutManager and GridLayoutManager (AndroidX
// RecyclerView). They keep their orientation, span count and span-size lookup; nothing is laid out,
// so no child is visible (the "first/last visible" positions are NoPosition).
using System;
using Android.Content;
using Android.Runtime;

namespace AndroidX.RecyclerView.Widget
{
    [Register ("androidx/recyclerview/widget/LinearLayoutManager", DoNotGenerateAcw = true)]
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager (Context context)
            : this (context, Vertical, false)
        {
        }

        public LinearLayoutManager (Context context, int orientation, bool reverseLayout)
        {
            Context = context;
            // Any orientation is kept in this stub. AndroidX throws IllegalArgumentException for a
            // value other than Horizontal or Vertical.
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        internal Context Context { get; }

        public virtual int Orientation { get; set; }

        internal virtual bool ReverseLayout { get; set; }

        public override bool CanScrollHorizontally () => Orientation == Horizontal;

        public override bool CanScrollVertically () => Orientation == Vertical;

        public virtual int FindFirstVisibleItemPosition () => RecyclerView.NoPosition;

        public virtual int FindFirstCompletelyVisibleItemPosition () => RecyclerView.NoPosition;

        public virtual int FindLastVisibleItemPosition () => RecyclerView.NoPosition;
    }

    [Register ("androidx/recyclerview/widget/GridLayoutManager", DoNotGenerateAcw = true)]
    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager (Context context, int spanCount)
            : base (context)
        {
            // Any span count is kept in this stub, including 0 and negatives. AndroidX throws
            // IllegalArgumentException for a count below 1.
            SpanCount = spanCount;
        }

        public GridLayoutManager (Context context, int spanCount, int orientation, bool reverseLayout)
            : base (context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public virtual int SpanCount { get; set; }

        public virtual void SetSpanSizeLookup (SpanSizeLookup spanSizeLookup)
        {
            this.spanSizeLookup = spanSizeLookup;
        }

        SpanSizeLookup spanSizeLookup = new DefaultSpanSizeLookup ();

        [Register ("androidx/recyclerview/widget/GridLayoutManager$SpanSizeLookup", DoNotGenerateAcw = true)]
        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            protected SpanSizeLookup ()
            {
            }

            public abstract int GetSpanSize (int position);
        }

        [Register ("androidx/recyclerview/widget/GridLayoutManager$DefaultSpanSizeLookup", DoNotGenerateAcw = true)]
        internal sealed class DefaultSpanSizeLookup : SpanSizeLookup
        {
            public override int GetSpanSize (int position) => 1;
        }
    }
}
