// Stand-in for AndroidX.AppCompat.Widget.Toolbar (AndroidX AppCompat): the app bar view, a view group as
// the code looks it up.
using Android.Content;
using Android.Runtime;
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
