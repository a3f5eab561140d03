// Stand-in for Android.Widget's ScrollView and HorizontalScrollView (Mono.Android): frames whose content
// scrolls. They keep their scroll position as the code sets it; no finger scrolls them here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/ScrollView", DoNotGenerateAcw = true)]
    public class ScrollView : FrameLayout
    {
        public ScrollView (Context context)
            : base (context)
        {
        }

        public ScrollView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public ScrollView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public ScrollView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ScrollView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
    }

    [Register ("android/widget/HorizontalScrollView", DoNotGenerateAcw = true)]
    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView (Context context)
            : base (context)
        {
        }

        public HorizontalScrollView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public HorizontalScrollView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public HorizontalScrollView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected HorizontalScrollView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
    }
}
