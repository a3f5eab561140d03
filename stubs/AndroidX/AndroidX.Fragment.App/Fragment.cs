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

        public FragmentActivity Activity => Host;

        public Context Context => Activity;

        /// <summary>The host of the fragment: its activity, from when it is added until it is removed (with its activity, at the latest).</summary>
        public FragmentActivity Host { get; internal set; }

        public virtual View View { get; internal set; }

        internal string Tag { get; set; }

        internal int Id { get; set; }

        public bool IsAdded => FragmentManager != null;

        public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible;

        internal bool IsResumed { get; set; }

        internal bool IsRemoving { get; set; }

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager (null, this));

        public LayoutInflater LayoutInflater => LayoutInflater.From (Activity);

        internal virtual void OnAttach (Context context)
        {
        }

        public virtual void OnCreate (Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated (View view, Bundle savedInstanceState)
        {
        }

        internal virtual void OnActivityCreated (Bundle savedInstanceState)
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

        internal virtual void OnDetach ()
        {
        }

        public virtual void OnSaveInstanceState (Bundle outState)
        {
        }

        public virtual void OnLowMemory ()
        {
        }

        public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        public Android.Content.Res.Resources Resources => (Activity ?? throw new Java.Lang.IllegalStateException ("Fragment " + this + " not attached to a context.")).Resources;

        public virtual void StartActivity (Intent intent)
        {
            Activity?.StartActivity (intent);
        }

        public virtual void StartActivityForResult (Intent intent, int requestCode)
        {
            Activity?.StartActivityForResult (intent, requestCode);
        }
    }
}
