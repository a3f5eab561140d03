// Stand-in for MvvmCross (Android views): the lifecycle states of an activity the presenter is told about.
using System;
using Android.App;

namespace MvvmCross.Platforms.Android.Views.Base
{
    public enum MvxActivityState
    {
        OnCreate,
        OnResume,
        OnPause,
        OnDestroy,
    }

    public class MvxActivityEventArgs : EventArgs
    {
        public MvxActivityEventArgs(Activity activity, MvxActivityState activityState)
        {
            Activity = activity;
            ActivityState = activityState;
        }

        public Activity Activity { get; }

        public MvxActivityState ActivityState { get; }
    }
}
