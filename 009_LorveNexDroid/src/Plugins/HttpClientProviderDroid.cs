using System.Net.Http;
using PelraRio.Common.ServiceDefinition;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// The one HttpClient of the app.
    /// </summary>
    public class HttpClientProviderDroid : IHttpClientProvider
    {
        static readonly HttpClient Client = new HttpClient();

        public HttpClient GetClient() => Client;
    }
}
