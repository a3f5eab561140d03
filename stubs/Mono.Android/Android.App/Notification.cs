// Stand-in for Android.App.Notification (Mono.Android): a notification as built by the code. It keeps
// what it was built with; no notification is posted here.
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/Notification", DoNotGenerateAcw = true)]
    public class Notification : Java.Lang.Object
    {
    }
}
