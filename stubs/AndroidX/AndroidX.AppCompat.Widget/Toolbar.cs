// Stand-in for AndroidX.AppCompat.Widget.Toolbar (AndroidX AppCompat): the app bar view. It keeps its
// title and navigation icon.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.Widget
{
    [Register ("androidx/appcompat/widget/Toolbar", DoNotGenerateAcw = true)]
    public class Toolbar : ViewGroup
    {
        public Toolbar (Context context)
            : base (context)
        {
        }

        public Toolbar (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public Toolbar (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        protected Toolbar (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual string Title { get; set; }
    }
}
