// Stand-in for Android.Views.InputMethods (Mono.Android): the on-screen keyboard. There is no keyboard
// here: showing and hiding it does nothing, and the answer "was it changed" is false.
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Views.InputMethods
{
    [Register ("android/view/inputmethod/InputMethodManager", DoNotGenerateAcw = true)]
    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager ()
        {
        }

        public bool HideSoftInputFromWindow (IBinder windowToken, HideSoftInputFlags flags) => false;

        public bool ShowSoftInput (View view, ShowFlags flags) => false;

        public void ToggleSoftInput (ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
        }
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    [Flags]
    public enum ImeAction
    {
        Done = 6,
    }
}
