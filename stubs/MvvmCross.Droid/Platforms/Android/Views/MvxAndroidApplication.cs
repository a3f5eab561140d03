// Stand-in for MvvmCross (Android application): the Application an MvvmCross head derives from. Its OnCreate starts
// the app: the setup (TSetup) is made and initialized — platform registrations, then the app's
// Initialize — and then the app start shows the first view model through the presenter.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public abstract class MvxAndroidApplication : Application
    {
        protected MvxAndroidApplication()
        {
        }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public abstract class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : MvxAndroidApplication
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication
    {
        protected MvxAndroidApplication()
        {
            MvxAndroidSetupSingleton.RegisterSetupType<TMvxAndroidSetup>();
        }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            MvxAndroidSetupSingleton.RegisterSetupType<TMvxAndroidSetup>();
        }

        /// <summary>The app start begun in OnCreate (its failure stays on the task).</summary>
        public Task StartTask { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            StartTask = MvxAndroidSetupSingleton.EnsureSingletonAvailable(this).StartAsync();
        }
    }
}
