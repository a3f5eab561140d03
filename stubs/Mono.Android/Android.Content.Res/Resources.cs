// Stand-in for Android.Content.Res.Resources (Mono.Android): the app's compiled resources. No APK is
// installed here, so no resource value is there to read: asking for one throws
// Resources.NotFoundException, as Android does for an id it does not have; a drawable the app ships is a blank one. The display metrics are
// the stand-in phone's (see DisplayMetrics).
using System;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    [Register ("android/content/res/Resources", DoNotGenerateAcw = true)]
    public class Resources : Java.Lang.Object
    {
        internal Resources ()
        {
        }

        internal static Resources System { get; } = new Resources ();

        public DisplayMetrics DisplayMetrics { get; } = DisplayMetrics.Phone (new DisplayMetrics ());

        public Configuration Configuration { get; } = new Configuration ();

        static Exception Missing (int id) => new NotFoundException ("Resource ID #0x" + id.ToString ("x") + " (no resources on this machine)");

        public int GetDimensionPixelSize (int id) => throw Missing (id);

        public int GetColor (int id, Theme theme) => throw Missing (id);

        public Android.Graphics.Drawables.Drawable GetDrawable (int id) => GetDrawable (id, null);

        /// <summary>A drawable the app ships (its Resources/drawable/&lt;name&gt;.xml, embedded as "drawable/&lt;name&gt;.xml": blank shapes) is a blank shape drawable.</summary>
        public Android.Graphics.Drawables.Drawable GetDrawable (int id, Theme theme)
        {
            if (!Shipped (Android.Views.LayoutInflater.NameOf (Android.Views.LayoutInflater.AppResource ("Drawable"), id)))
                throw Missing (id);
            return new Android.Graphics.Drawables.GradientDrawable ();
        }

        static bool Shipped (string drawable)
            => drawable != null && Android.App.Application.Context.GetType ().Assembly.GetManifestResourceInfo ("drawable/" + drawable + ".xml") != null;

        /// <summary>The ids of the framework's own views the code looks up by name (values as framework-res.apk gives them), and of the drawables the app ships; 0 for any other.</summary>
        public int GetIdentifier (string name, string defType, string defPackage)
            => FrameworkIds.TryGetValue (name ?? string.Empty, out var id) ? id
             : defType == "drawable" && Shipped (name) ? (int) Android.Views.LayoutInflater.AppResource ("Drawable").GetField (name).GetValue (null) : 0;

        internal static readonly System.Collections.Generic.Dictionary<string, int> FrameworkIds = new System.Collections.Generic.Dictionary<string, int> {
            ["android:id/search_close_btn"] = 0x01020406,
            ["android:id/search_edit_frame"] = 0x01020407,
            ["android:id/search_mag_icon"] = 0x01020409,
            ["android:id/search_src_text"] = 0x0102040b,
        };

        [Register ("android/content/res/Resources$Theme", DoNotGenerateAcw = true)]
        public sealed class Theme : Java.Lang.Object
        {
            internal Theme ()
            {
            }
        }

        [Register ("android/content/res/Resources$NotFoundException", DoNotGenerateAcw = true)]
        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException (string name)
                : base (name)
            {
            }
        }
    }

    [Register ("android/content/res/Configuration", DoNotGenerateAcw = true)]
    public class Configuration : Java.Lang.Object
    {
        /// <summary>No screen and no night setting here: a normal screen, night mode undefined.</summary>
        public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightUndefined;
    }
}
