// Stand-in for Android.App.Activity (Mono.Android): one screen of the app. Android is not on these
// machines: the host that shows the activity drives its lifecycle callbacks (Perform...) as Android calls
// them; what the code sets (content view, intent) is kept and handed back, and nothing is started from it.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [Register ("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : ContextThemeWrapper
    {
        public Activity ()
        {
        }

        protected Activity (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual Intent Intent { get; set; }

        internal bool IsFinishing { get; private set; }

        public virtual View ContentView { get; private set; }

        public virtual Window Window { get; } = new Window ();

        public virtual IWindowManager WindowManager { get; } = new PhoneScreenWindowManager ();

        public override Context ApplicationContext => Application.Context ?? this;

        protected virtual void OnCreate (Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart ()
        {
        }

        protected virtual void OnResume ()
        {
        }

        protected virtual void OnPause ()
        {
        }

        protected virtual void OnStop ()
        {
        }

        protected virtual void OnDestroy ()
        {
        }

        bool postCreated;

        /// <summary>Android's part: created (OnCreate) when shown.</summary>
        public void PerformCreate () => OnCreate (null);

        /// <summary>Android's part: started and resumed when on screen (OnPostCreate after the first start), its window then laid out.</summary>
        public void PerformResume ()
        {
            OnStart ();
            if (!postCreated) {
                postCreated = true;
                OnPostCreate (null);
            }
            OnResume ();
            ContentView?.LayOut ();
        }

        /// <summary>Android's part: paused and stopped when covered or finished.</summary>
        public void PerformStop ()
        {
            OnPause ();
            OnStop ();
        }

        /// <summary>Android's part: destroyed when finished.</summary>
        public void PerformDestroy () => OnDestroy ();

        /// <summary>Android's part: a start of this activity that its launch mode turns into a new intent for it.</summary>
        public void PerformNewIntent (Intent intent) => OnNewIntent (intent);

        protected virtual void OnSaveInstanceState (Bundle outState)
        {
        }

        protected virtual void OnNewIntent (Intent intent)
        {
        }

        protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data)
        {
        }

        protected virtual void OnPostCreate (Bundle savedInstanceState)
        {
        }

        public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
        {
        }

        public virtual void OnLowMemory ()
        {
        }

        public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From (this);

        public virtual void OnBackPressed ()
        {
            Finish ();
        }

        public virtual void SetContentView (int layoutResID)
        {
            ContentView = LayoutInflater.From (this).Inflate (layoutResID, null);
        }

        public virtual void SetContentView (View view)
        {
            ContentView = view;
        }

        public virtual void Finish ()
        {
            IsFinishing = true;
        }

        /// <summary>The activity this one started for a result (a chooser, a sign-in screen): on top until it finishes.</summary>
        public Intent StartedForResult { get; private set; }

        int startedRequestCode;

        /// <summary>Raised when an activity was started for a result, or finished (for the host, which shows what is on top).</summary>
        public static event EventHandler StartedForResultChanged;

        /// <summary>Android is not here to run the started activity: it stays on top of this one, which is paused until its result.</summary>
        public virtual void StartActivityForResult (Intent intent, int requestCode)
        {
            StartedForResult = intent;
            startedRequestCode = requestCode;
            OnPause ();
            StartedForResultChanged?.Invoke (this, EventArgs.Empty);
        }

        /// <summary>The started activity finished (its answer, or Canceled by the back button): as on Android, this activity gets the result, then resumes.</summary>
        public void FinishStartedActivity (Result resultCode, Intent data)
        {
            StartedForResult = null;
            OnActivityResult (startedRequestCode, resultCode, data);
            OnResume ();
            StartedForResultChanged?.Invoke (this, EventArgs.Empty);
        }

        public virtual View FindViewById (int id) => ContentView?.FindViewById (id);

        public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;

        public void RunOnUiThread (Action action) => action ();
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }
}
