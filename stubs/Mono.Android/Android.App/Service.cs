// Stand-in for Android.App.Service (Mono.Android): a component that runs without a screen. Android is
// not on these machines: nothing starts it but the code that creates it and calls its lifecycle.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/Service", DoNotGenerateAcw = true)]
    public abstract class Service : ContextWrapper
    {
        protected Service ()
            : base ((Context) null)
        {
        }

        public override Context ApplicationContext => Application.Context ?? this;

        public virtual StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind (Intent intent);

        public void StartForeground (int id, Notification notification)
        {
        }
    }

    public enum StartCommandResult
    {
        Sticky = 1,
    }

    [Flags]
    public enum StartCommandFlags
    {
    }
}
