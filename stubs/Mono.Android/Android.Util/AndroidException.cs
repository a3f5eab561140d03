// Stand-in for Android.Util.AndroidException (Mono.Android): the base of Android's checked exceptions.
using Android.Runtime;

namespace Android.Util
{
    [Register ("android/util/AndroidException", DoNotGenerateAcw = true)]
    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException ()
        {
        }

        public AndroidException (string name)
            : base (name)
        {
        }
    }
}
