// Stand-in for MvvmCross.DroidX: MvxSwipeRefreshLayout, a swipe-to-refresh layout whose refresh runs a command.
using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace MvvmCross.DroidX
{
    public class MvxSwipeRefreshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Refresh += (sender, e) => RefreshCommand?.Execute(null);
        }

        protected MvxSwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public ICommand RefreshCommand { get; set; }
    }
}
