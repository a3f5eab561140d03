// Stand-in for Android.Content.ComponentName (Mono.Android): the package and class of a component.
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/ComponentName", DoNotGenerateAcw = true)]
    public sealed class ComponentName : Java.Lang.Object
    {
    }
}
