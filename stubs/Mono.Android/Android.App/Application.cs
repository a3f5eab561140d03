// Stand-in for Android.App.Application (Mono.Android): the app's process-wide context. Android is not on
// these machines: the host (or a test) creates the subclass and calls OnCreate itself.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/Application", DoNotGenerateAcw = true)]
    public class Application : ContextWrapper
    {
        public Application ()
            : base ((Context) null)
        {
            Context = this;
        }

        protected Application (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
            Context = this;
        }

        /// <summary>The application context of the process: the last application created.</summary>
        public static Context Context { get; private set; }

        public override Context ApplicationContext => this;

        public virtual void OnCreate ()
        {
        }

        public virtual void OnTerminate ()
        {
        }

        public virtual void OnLowMemory ()
        {
        }

        public virtual void OnTrimMemory (TrimMemory level)
        {
        }
    }

    public enum TrimMemory
    {
        Complete = 80,
        Moderate = 60,
        Background = 40,
        UiHidden = 20,
        RunningCritical = 15,
        RunningLow = 10,
        RunningModerate = 5,
    }
}
