// Stand-in for Android.OS.Handler (Mono.Android): a handle on the creating thread's message loop,
// passed to libraries that post their callbacks there. Nothing posts to it here.
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/Handler", DoNotGenerateAcw = true)]
    public class Handler : Java.Lang.Object
    {
        public Handler ()
        {
        }
    }
}
