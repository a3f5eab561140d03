// Stand-in for Android.Telephony.TelephonyManager (Mono.Android): the phone radio. There is no phone
// here: the system has no telephony service to hand out (GetSystemService answers null for it), and a
// manager has no network operator.
using Android.Runtime;

namespace Android.Telephony
{
    [Register ("android/telephony/TelephonyManager", DoNotGenerateAcw = true)]
    public class TelephonyManager : Java.Lang.Object
    {
        TelephonyManager ()
        {
        }

        public string NetworkOperatorName => null;
    }
}
