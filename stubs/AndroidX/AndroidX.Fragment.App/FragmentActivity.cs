// Stand-in for AndroidX.Fragment.App.FragmentActivity (AndroidX Fragment): an activity that hosts
// fragments through its support fragment manager.
using System;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    [Register ("androidx/fragment/app/FragmentActivity", DoNotGenerateAcw = true)]
    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager supportFragmentManager;

        public FragmentActivity ()
        {
        }

        protected FragmentActivity (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual FragmentManager SupportFragmentManager => supportFragmentManager ?? (supportFragmentManager = new FragmentManager (this, null));
    }
}
