// Stand-in for Plugin.Permissions' Android hook: the host forwards the activity's permission results to it.
// The stand-in device answers every request at once (see Permissions.cs), so no request waits for a result
// and a forwarded result changes nothing.
namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
