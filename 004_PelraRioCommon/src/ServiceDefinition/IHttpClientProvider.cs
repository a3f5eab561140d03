using System.Net.Http;

namespace PelraRio.Common.ServiceDefinition
{
    /// <summary>
    /// Provides a single HttpClient instance throughout the app to avoid duplicability of connections.
    /// https://docs.microsoft.com/en-us/dotnet/api/system.net.http.httpclient?redirectedfrom=MSDN&view=netframework-4.8
    /// </summary>
    public interface IHttpClientProvider
    {
        /// <summary>
        /// Every caller shares the returned client, so callers should not dispose it.
        /// </summary>
        HttpClient GetClient();
    }
}
