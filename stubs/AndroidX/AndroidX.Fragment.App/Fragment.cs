// Stand-in for AndroidX.Fragment.App.Fragment (AndroidX Fragment): a part of a screen with its own
// lifecycle. Android is not on these machines: the lifecycle runs only as far as the fragment manager
// of this stand-in drives it (attach, create, create view when it has a container). The fragment keeps
// its arguments, its host and its view and hands them back.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    [Register ("androidx/fragment/app/Fragment", DoNotGenerateAcw = true)]
    public class Fragment : Java.Lang.Object
    {
        FragmentManager childFragmentManager;

        public Fragment ()
        {
        }

        protected Fragment (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual Bundle Arguments { get; set; }

        public FragmentActivity Activity => FragmentManager?.Host;

        public Context Context => Activity;

        /// <summary>The host of the fragment: its activity.</summary>
        public FragmentActivity Host => Activity;

        public virtual View View { get; internal set; }

        public string Tag { get; internal set; }

        public int Id { get; internal set; }

        public bool IsAdded => FragmentManager != null;

        public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible;

        public bool IsResumed { get; internal set; }

        public bool IsDetached { get; internal set; }

        public bool IsRemoving { get; internal set; }

        public virtual bool UserVisibleHint { get; set; } = true;

        public virtual bool RetainInstance { get; set; }

        public Fragment ParentFragment => FragmentManager?.ParentFragment;

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ParentFragmentManager => FragmentManager;

        public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager (null, this));

        public FragmentActivity RequireActivity () => Activity ?? throw new Java.Lang.IllegalStateException ("Fragment " + this + " not attached to an activity.");

        public Context RequireContext () => RequireActivity ();

        public Bundle RequireArguments () => Arguments ?? throw new Java.Lang.IllegalStateException ("Fragment " + this + " does not have any arguments.");

        public View RequireView () => View ?? throw new Java.Lang.IllegalStateException ("Fragment " + this + " did not return a View from onCreateView.");

        public LayoutInflater LayoutInflater => LayoutInflater.From (Activity);

        public virtual void OnAttach (Context context)
        {
        }

        public virtual void OnCreate (Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated (View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated (Bundle savedInstanceState)
        {
        }

        public virtual void OnStart ()
        {
        }

        public virtual void OnResume ()
        {
        }

        public virtual void OnPause ()
        {
        }

        public virtual void OnStop ()
        {
        }

        public virtual void OnDestroyView ()
        {
        }

        public virtual void OnDestroy ()
        {
        }

        public virtual void OnDetach ()
        {
        }

        public virtual void OnSaveInstanceState (Bundle outState)
        {
        }

        public virtual void OnHiddenChanged (bool hidden)
        {
        }

        public virtual void OnActivityResult (int requestCode, int resultCode, Intent data)
        {
        }

        public virtual void OnLowMemory ()
        {
        }

        public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
        {
        }

        public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>Asks the host activity (see ActivityCompat: no Android here to grant them).</summary>
        public void RequestPermissions (string[] permissions, int requestCode)
        {
            var results = new Android.Content.PM.Permission[permissions.Length];
            for (int i = 0; i < results.Length; i++)
                results[i] = Android.Content.PM.Permission.Denied;
            OnRequestPermissionsResult (requestCode, permissions, results);
        }

        public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

        public virtual void SetHasOptionsMenu (bool hasMenu) => HasOptionsMenu = hasMenu;

        internal bool HasOptionsMenu { get; private set; }

        public Android.Content.Res.Resources Resources => (Activity ?? throw new Java.Lang.IllegalStateException ("Fragment " + this + " not attached to a context.")).Resources;

        public virtual void StartActivity (Intent intent)
        {
            Activity?.StartActivity (intent);
        }

        public virtual void StartActivityForResult (Intent intent, int requestCode)
        {
            Activity?.StartActivityForResult (intent, requestCode);
        }

        public string GetString (int resId) => Activity?.GetString (resId);
    }
}
