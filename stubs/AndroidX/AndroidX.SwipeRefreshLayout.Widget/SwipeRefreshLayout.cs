// Stand-in for AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout (AndroidX SwipeRefreshLayout): a
// layout that asks for a refresh when pulled down. It keeps the refreshing flag the code sets; no finger
// pulls it here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    [Register ("androidx/swiperefreshlayout/widget/SwipeRefreshLayout", DoNotGenerateAcw = true)]
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected SwipeRefreshLayout (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual bool Refreshing { get; set; }

        public event EventHandler Refresh;
    }
}
