// Stand-in for Android.App.Application (Mono.Android): the app's process-wide context. Android is not on
// these machines: the host (or a test) creates the subclass and calls OnCreate itself. The app's
// identity (package name, version name, label) is what its manifest says, as on Android: the manifest
// is read from the subclass's assembly, where the head embeds it as the resource "AndroidManifest.xml";
// without it the app has no package name.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/Application", DoNotGenerateAcw = true)]
    public class Application : ContextWrapper
    {
        public Application ()
            : base ((Context) null)
        {
            Context = this;
        }

        protected Application (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
            Context = this;
        }

        /// <summary>The application context of the process: the last application created.</summary>
        public static Context Context { get; private set; }

        public override Context ApplicationContext => this;

        ApplicationInfo info;

        /// <summary>The app as its manifest describes it (null parts where the manifest is absent or silent).</summary>
        public override ApplicationInfo ApplicationInfo => info ?? (info = ReadManifest (GetType ()));

        public override string PackageName => ApplicationInfo.PackageName;

        static ApplicationInfo ReadManifest (Type type)
        {
            var result = new ApplicationInfo ();
            using (var stream = type.Assembly.GetManifestResourceStream ("AndroidManifest.xml")) {
                if (stream == null)
                    return result;
                XNamespace android = "http://schemas.android.com/apk/res/android";
                var manifest = XDocument.Load (stream).Root;
                result.PackageName = (string) manifest.Attribute ("package");
                result.VersionName = (string) manifest.Attribute (android + "versionName");
                result.NonLocalizedLabel = (string) manifest.Element ("application")?.Attribute (android + "label");
                return result;
            }
        }

        public virtual void OnCreate ()
        {
        }

        /// <summary>What follows the app's activities (a library's callbacks).</summary>
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityResumed (Activity activity);
        }

        readonly List<IActivityLifecycleCallbacks> activityCallbacks = new List<IActivityLifecycleCallbacks> ();

        public void RegisterActivityLifecycleCallbacks (IActivityLifecycleCallbacks callback) => activityCallbacks.Add (callback);

        /// <summary>An activity of the app resumed: Android tells the callbacks (here the presenter stand-in, which shows the activities, calls this).</summary>
        public void DispatchActivityResumed (Activity activity)
        {
            foreach (var callback in activityCallbacks.ToArray ())
                callback.OnActivityResumed (activity);
        }

        public virtual void OnTerminate ()
        {
        }
    }
}
