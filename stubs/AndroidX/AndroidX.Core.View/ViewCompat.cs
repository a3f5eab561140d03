// Stand-in for AndroidX.Core.View.ViewCompat (AndroidX Core): view helpers across platform versions. It
// reads what the view keeps.
using Android.Runtime;
using Android.Views;

namespace AndroidX.Core.View
{
    [Register ("androidx/core/view/ViewCompat", DoNotGenerateAcw = true)]
    public class ViewCompat : Java.Lang.Object
    {
        public static int GetLayoutDirection (Android.Views.View view) => (int) view.LayoutDirection;
    }
}
