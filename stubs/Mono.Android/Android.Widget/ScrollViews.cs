// Stand-in for Android.Widget.HorizontalScrollView (Mono.Android): a frame whose content scrolls
// sideways; no finger scrolls it here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/HorizontalScrollView", DoNotGenerateAcw = true)]
    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView (Context context)
            : base (context)
        {
        }
    }
}
