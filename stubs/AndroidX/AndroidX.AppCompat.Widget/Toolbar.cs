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
    }
}
