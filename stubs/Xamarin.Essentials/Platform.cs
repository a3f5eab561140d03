// Stand-in for Xamarin.Essentials' Android platform hooks: Init keeps the application, which AppContext hands
// back. The stand-in device asks for no permissions, so a forwarded permission result changes nothing.
using Android.App;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Context AppContext { get; private set; }

        public static void Init(Application application) => AppContext = application;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
