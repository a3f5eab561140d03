// Stand-in for Android.Content's dialog callbacks (Mono.Android): the click arguments and the cancel
// listener of a dialog.
using System;
using Android.Runtime;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    [Register ("android/content/DialogInterface$OnCancelListener", "", "Android.Content.IDialogInterfaceOnCancelListenerInvoker")]
    public interface IDialogInterfaceOnCancelListener : IJavaObject
    {
        void OnCancel (IDialogInterface dialog);
    }
}
