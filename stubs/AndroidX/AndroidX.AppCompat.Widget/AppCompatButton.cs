// Stand-in for AndroidX.AppCompat.Widget.AppCompatButton (AndroidX AppCompat): a button with AppCompat's
// tinting. It is the platform button.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.AppCompat.Widget
{
    [Register ("androidx/appcompat/widget/AppCompatButton", DoNotGenerateAcw = true)]
    public class AppCompatButton : Button
    {
        public AppCompatButton (Context context)
            : base (context)
        {
        }
    }
}
