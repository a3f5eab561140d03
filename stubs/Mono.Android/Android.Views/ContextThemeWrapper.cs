// Stand-in for Android.Views.ContextThemeWrapper (Mono.Android): a context with a theme, the base of
// activities.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/ContextThemeWrapper", DoNotGenerateAcw = true)]
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper ()
            : base ((Context) null)
        {
        }

        protected ContextThemeWrapper (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }
}
