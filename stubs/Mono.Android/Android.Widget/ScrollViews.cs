// Stand-in for Android.Widget's ScrollView and HorizontalScrollView (Mono.Android): frames whose content
// scrolls. They keep their scroll position as the code sets it; no finger scrolls them here.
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
