// Stand-in for Plugin.CurrentActivity: the process-wide holder of the activity on screen. As the plug-in does, Init
// follows the application's activities through its lifecycle callbacks: the activity last resumed is the current one.
using System;
using Android.App;

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        private static readonly Lazy<ICurrentActivity> Implementation = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => Implementation.Value;
    }

    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        event EventHandler<ActivityEventArgs> ActivityStateChanged;

        void Init(Application application);
    }

    public class ActivityEventArgs : EventArgs
    {
        public ActivityEventArgs(Activity activity) => Activity = activity;

        public Activity Activity { get; }
    }

    internal class CurrentActivityImplementation : ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        public event EventHandler<ActivityEventArgs> ActivityStateChanged;

        public Activity Activity { get; set; }

        public Application Application { get; private set; }

        public void Init(Application application)
        {
            Application = application;
            application.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityResumed(Activity activity)
        {
            Activity = activity;
            ActivityStateChanged?.Invoke(this, new ActivityEventArgs(activity));
        }
    }
}
