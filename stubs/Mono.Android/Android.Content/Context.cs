// Stand-in for Android.Content.Context and ContextWrapper (Mono.Android): the Android context the app
// hands to views, services and libraries. A wrapper hands every question to the context it wraps.
using System;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/Context", DoNotGenerateAcw = true)]
    public abstract class Context : Java.Lang.Object
    {
        protected Context ()
        {
        }

        protected Context (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => this;

        public virtual string PackageName => null;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        public virtual Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager ();

        public string GetString (int resId) => Resources.GetString (resId);

        /// <summary>Android is not here to start anything: the request is dropped.</summary>
        public virtual void StartActivity (Intent intent)
        {
        }

        /// <summary>Android is not here to start anything: the request is dropped.</summary>
        public virtual ComponentName StartService (Intent service) => null;
    }

    [Register ("android/content/ContextWrapper", DoNotGenerateAcw = true)]
    public class ContextWrapper : Context
    {
        public ContextWrapper (Context @base)
        {
            BaseContext = @base;
        }

        protected ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext (Context @base)
        {
            BaseContext = @base;
        }

        public override Context ApplicationContext => BaseContext?.ApplicationContext ?? this;

        public override string PackageName => BaseContext?.PackageName;
    }
}
