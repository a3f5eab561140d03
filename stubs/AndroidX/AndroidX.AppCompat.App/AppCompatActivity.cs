// Stand-in for AndroidX.AppCompat.App (AndroidX AppCompat): AppCompatActivity, AppCompatDialog and
// AppCompatDialogFragment. They are the activity, dialog and dialog fragment they derive from.
using System;
using Android.Content;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    [Register ("androidx/appcompat/app/AppCompatActivity", DoNotGenerateAcw = true)]
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity ()
        {
        }

        protected AppCompatActivity (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }

    [Register ("androidx/appcompat/app/AppCompatDialog", DoNotGenerateAcw = true)]
    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog (Context context)
            : base (context)
        {
        }

        /// <summary>
        /// In this stub the theme, 0 included, goes to Dialog as given. AppCompat instead replaces
        /// 0 with the dialog theme resolved from the context.
        /// </summary>
        public AppCompatDialog (Context context, int theme)
            : base (context, theme)
        {
        }
    }

    [Register ("androidx/appcompat/app/AppCompatDialogFragment", DoNotGenerateAcw = true)]
    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public AppCompatDialogFragment ()
        {
        }

        protected AppCompatDialogFragment (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }
}
