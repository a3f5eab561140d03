// Stand-in for Microsoft.AppCenter (crash reporting): nothing is sent anywhere and no crash is ever
// recorded, so the last session never crashed.
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(false);
    }
}
