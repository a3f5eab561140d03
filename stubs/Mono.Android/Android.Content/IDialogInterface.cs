// Stand-in for Android.Content.IDialogInterface (Mono.Android): a dialog as its listeners see it.
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/DialogInterface", "", "Android.Content.IDialogInterfaceInvoker")]
    public interface IDialogInterface : IJavaObject
    {
        void Cancel ();

        void Dismiss ();
    }
}
