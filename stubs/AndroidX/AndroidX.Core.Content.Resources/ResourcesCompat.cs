// Stand-in for AndroidX.Core.Content.Resources.ResourcesCompat (AndroidX Core): reads resources with
// the theme. It asks the resources given (see Mono.Android's Resources: none are compiled here).
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace AndroidX.Core.Content.Resources
{
    [Register ("androidx/core/content/res/ResourcesCompat", DoNotGenerateAcw = true)]
    public sealed class ResourcesCompat : Java.Lang.Object
    {
        ResourcesCompat ()
        {
        }

        public static Drawable GetDrawable (Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable (id, theme);
    }
}
