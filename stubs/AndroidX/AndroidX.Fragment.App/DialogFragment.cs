// Stand-in for AndroidX.Fragment.App.DialogFragment (AndroidX Fragment): a fragment shown as a dialog.
// Showing adds it to the given manager under the tag (so the code can find and dismiss it); its dialog
// is the one OnCreateDialog gives, kept while it is shown.
using System;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    [Register ("androidx/fragment/app/DialogFragment", DoNotGenerateAcw = true)]
    public class DialogFragment : Fragment
    {
        public DialogFragment ()
        {
        }

        protected DialogFragment (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public Dialog Dialog { get; private set; }

        public int Theme { get; private set; }

        public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (Activity, Theme);

        public virtual void SetStyle (int style, int theme)
        {
            Theme = theme;
        }

        public virtual void Show (FragmentManager manager, string tag)
        {
            manager.BeginTransaction ().Add (this, tag).Commit ();
            Dialog = OnCreateDialog (null);
            Dialog?.Show ();
        }

        public virtual void Dismiss ()
        {
            Dialog?.Dismiss ();
            Dialog = null;
            FragmentManager?.BeginTransaction ().Remove (this).Commit ();
        }

        public virtual void OnCancel (Android.Content.IDialogInterface dialog)
        {
        }
    }
}
