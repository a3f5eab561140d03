// Stand-in for AndroidX.CardView.Widget.CardView (AndroidX CardView): a frame with rounded corners and
// elevation. It keeps what the code sets; nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.CardView.Widget
{
    [Register ("androidx/cardview/widget/CardView", DoNotGenerateAcw = true)]
    public class CardView : FrameLayout
    {
        public CardView (Context context)
            : base (context)
        {
        }

        public CardView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }
    }
}
