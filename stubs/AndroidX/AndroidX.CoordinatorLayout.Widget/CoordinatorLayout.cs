// Stand-in for AndroidX.CoordinatorLayout.Widget.CoordinatorLayout (AndroidX CoordinatorLayout): a layout
// whose children react to each other through behaviors. It keeps its children; nothing is laid out.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.CoordinatorLayout.Widget
{
    [Register ("androidx/coordinatorlayout/widget/CoordinatorLayout", DoNotGenerateAcw = true)]
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout (Context context)
            : base (context)
        {
        }

        public CoordinatorLayout (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public CoordinatorLayout (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        protected CoordinatorLayout (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }
}
