// Stand-in for Plugin.CurrentActivity: the process-wide holder of the activity on screen. Plain: Android is not here
// to report activity changes, so the activity is the one last set (none until then) and no state change is raised.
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

    internal class CurrentActivityImplementation : ICurrentActivity
    {
        public event EventHandler<ActivityEventArgs> ActivityStateChanged;

        public Activity Activity { get; set; }

        public Application Application { get; private set; }

        public void Init(Application application) => Application = application;
    }
}
