// Stand-in for AndroidX.Core.App.ActivityCompat (AndroidX Core): activity helpers across platform
// versions. There is no Android to ask the user for permissions: the request is answered at once, with
// every permission denied (as Android answers when the user declines).
using Android.App;
using Android.Content.PM;
using Android.Runtime;

namespace AndroidX.Core.App
{
    [Register ("androidx/core/app/ActivityCompat", DoNotGenerateAcw = true)]
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions (Activity activity, string[] permissions, int requestCode)
        {
            var results = new Permission[permissions.Length];
            for (int i = 0; i < results.Length; i++)
                results[i] = Permission.Denied;
            activity.OnRequestPermissionsResult (requestCode, permissions, results);
        }
    }
}
