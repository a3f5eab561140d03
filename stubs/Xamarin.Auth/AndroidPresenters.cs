// Stand-in for Xamarin.Auth's Android presenters: the configuration the head runs before a sign-in, and the custom
// tabs settings. Plain: there is no browser here; the settings are kept.
using Android.Content;
using Android.OS;

namespace Xamarin.Auth
{
    public static class CustomTabsConfiguration
    {
        public static string CustomTabsClosingMessage { get; set; }
    }
}

namespace Xamarin.Auth.Presenters.XamarinAndroid
{
    public static class AuthenticationConfiguration
    {
        public static Context Context { get; private set; }

        public static void Init(Context context, Bundle bundle) => Context = context;
    }
}
