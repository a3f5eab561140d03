// Stand-in for AndroidX.Fragment.App.DialogFragment (AndroidX Fragment): a fragment shown as a dialog.
// Showing adds it to the given manager under the tag (so the code can find and dismiss it); its dialog
// is the one OnCreateDialog gives, holding the fragment's view (OnCreateView with no container), kept
// while the fragment is added and dismissed when it leaves.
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
            Dialog?.Show ();
        }

        /// <summary>Android's part once the fragment is added: its dialog is made and shows the fragment's view (made with no container).</summary>
        internal override void OnActivityCreated (Bundle savedInstanceState)
        {
            Dialog = OnCreateDialog (savedInstanceState);
            if (View == null && OnCreateView (LayoutInflater, null, savedInstanceState) is Android.Views.View view) {
                View = view;
                OnViewCreated (view, savedInstanceState);
            }
            if (View != null)
                Dialog?.SetContentView (View);
        }

        /// <summary>The fragment leaves: its dialog goes with it.</summary>
        internal override void OnDetach ()
        {
            Dialog?.Dismiss ();
            Dialog = null;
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
