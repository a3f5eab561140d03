// Stand-in for Android.OS.IBinder (Mono.Android): the handle a bound service hands to its clients.
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/IBinder", "", "Android.OS.IBinderInvoker")]
    public interface IBinder : IJavaObject
    {
    }
}
