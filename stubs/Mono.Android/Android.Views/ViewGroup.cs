// Stand-in for Android.Views.ViewGroup (Mono.Android): a view holding child views. It keeps its
// children in order (added, removed, looked up by index or id); a window's layout lays them out in it (see View).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum DescendantFocusability
    {
        BeforeDescendants = 131072,
        AfterDescendants = 262144,
    }

    [Register ("android/view/ViewGroup", DoNotGenerateAcw = true)]
    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View> ();

        protected ViewGroup (Context context)
            : base (context)
        {
        }

        protected ViewGroup (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ViewGroup (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt (int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView (View child) => AddView (child, -1);

        internal virtual void AddView (View child, int index)
        {
            // An index below zero or past the end appends here; Android appends only for a
            // negative index and throws IndexOutOfBoundsException past the end.
            if (index < 0 || index > children.Count)
                children.Add (child);
            else
                children.Insert (index, child);
            // A child that already has a parent is taken over silently here, where Android throws
            // IllegalStateException.
            child.Parent = this;
        }

        public virtual void RemoveView (View view)
        {
            if (children.Remove (view))
                view.Parent = null;
        }

        public virtual void RemoveAllViews ()
        {
            foreach (var child in children)
                child.Parent = null;
            children.Clear ();
        }

        internal void MoveToFront (View child)
        {
            if (children.Remove (child))
                children.Add (child);
        }

        public virtual DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

        public virtual bool OnInterceptTouchEvent (MotionEvent ev) => false;

        internal override View FindChildById (int id)
        {
            foreach (var child in children) {
                var found = child.FindViewById (id);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal override void AddTree (List<View> views)
        {
            base.AddTree (views);
            foreach (var child in children)
                child.AddTree (views);
        }

        [Register ("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams (int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        [Register ("android/view/ViewGroup$MarginLayoutParams", DoNotGenerateAcw = true)]
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams (int width, int height)
                : base (width, height)
            {
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            internal int BottomMargin { get; set; }

            public virtual void SetMargins (int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
