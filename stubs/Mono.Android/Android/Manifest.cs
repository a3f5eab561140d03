// Stand-in for Android.Manifest (Mono.Android): the names of Android's permissions (Android's own strings).
namespace Android
{
    public sealed class Manifest
    {
        Manifest ()
        {
        }

        public sealed class Permission
        {
            Permission ()
            {
            }

            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}
