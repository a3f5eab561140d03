// Stand-in for Xamarin.Essentials (share sheet): there is no share sheet here; each request is recorded
// in Requests and the call returns.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Text { get; set; }
    }

    public static class Share
    {
        public static List<ShareTextRequest> Requests { get; } = new List<ShareTextRequest>();

        public static Task RequestAsync(ShareTextRequest request)
        {
            lock (Requests) Requests.Add(request);
            return Task.CompletedTask;
        }
    }
}
