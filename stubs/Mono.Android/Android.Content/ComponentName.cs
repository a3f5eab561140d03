// Stand-in for Android.Content.ComponentName (Mono.Android): the component a started service names (as
// nothing is started here, none is handed out).
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/ComponentName", DoNotGenerateAcw = true)]
    public sealed class ComponentName : Java.Lang.Object
    {
    }
}
