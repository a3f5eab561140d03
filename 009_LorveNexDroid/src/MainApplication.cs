/*
 * Serves as the Android application entry point that starts MvvmCross with Setup and App, forces
 * light mode, and initializes the plotting, Essentials, current-activity, image cropper and
 * Firebase libraries. It also observes the process lifecycle and turns process-wide pause and
 * resume into AppStateTransitionMessage publications on the MvvmCross messenger.
 */
using System;
using Android.App;
using AndroidX.AppCompat.App;
using AndroidX.Lifecycle;
using Firebase;
using MvvmCross.Platforms.Android.Views;
using System.Net.Http.Headers;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.AppStart;
using OxyPlot.Xamarin.Android;
using OxyPlot.Xamarin.Forms.Platform.Android;
using Plugin.CurrentActivity;
using Stormlion.ImageCropper.Droid;

namespace LorveNex.Droid
{
    [Application]
    public class MainApplication : MvxAndroidApplication<Setup, App>, ILifecycleObserver
    {
        public MainApplication(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            // Set before base.OnCreate, so light mode is in force before any activity is created.
            AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
            base.OnCreate();

            PlotViewRenderer.Init();
            Xamarin.Essentials.Platform.Init(this);
            CrossCurrentActivity.Current.Init(this);
            Stormlion.ImageCropper.Droid.Platform.Init();

            FirebaseApp.InitializeApp(this);
            CrossCurrentActivity.Current.ActivityStateChanged += ActivityStateChanged;

            // Registers this object with the process lifecycle, so Paused and Resumed fire for the
            // app as a whole rather than for each activity.
            ProcessLifecycleOwner.Get().Lifecycle.AddObserver(this);
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            CrossCurrentActivity.Current.ActivityStateChanged -= ActivityStateChanged;
        }

        /// <summary>
        /// Subscribed and unsubscribed, but it takes no action.
        /// </summary>
        void ActivityStateChanged(object sender, Plugin.CurrentActivity.ActivityEventArgs e)
        {
        }

        [Lifecycle.Event.OnPause]
        [Java.Interop.Export]
        public void Paused()
        {
            // TryResolve returns false if the messenger is not registered yet; in that case
            // nothing is published.
            if (MvvmCross.Mvx.IoCProvider.TryResolve<MvvmCross.Plugin.Messenger.IMvxMessenger>(out var messenger))
            {
                messenger.Publish(new AppStateTransitionMessage(this, AppStateTransitionMessage.AppStateTransition.AppBackgrounded));
            }
        }          
        
        [Lifecycle.Event.OnResume]
        [Java.Interop.Export]
        public void Resumed()
        {
            if (MvvmCross.Mvx.IoCProvider.TryResolve<MvvmCross.Plugin.Messenger.IMvxMessenger>(out var messenger))
            {
                messenger.Publish(new AppStateTransitionMessage(this, AppStateTransitionMessage.AppStateTransition.AppForegrounded));
            }
        }

    }
}
