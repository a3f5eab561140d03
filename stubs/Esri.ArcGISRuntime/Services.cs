// Stand-in for Esri ArcGIS Runtime (HTTP, credentials, geocoding): no request leaves this machine. The
// credential store keeps what is added to it and finds it again; the request event is never raised as
// nothing is requested; a locator finds no address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Http
{
    public static class ArcGISHttpClientHandler
    {
        /// <summary>
        /// Never raised here, as no request is made; ArcGIS Runtime raises it before each HTTP
        /// request it sends.
        /// </summary>
        public static event EventHandler<HttpRequestMessage> HttpRequestBegin;
    }
}

namespace Esri.ArcGISRuntime.Security
{
    public enum AuthenticationType
    {
        Token,
        NetworkCredential
    }

    public abstract class Credential
    {
        protected Credential(Uri serviceUri) => ServiceUri = serviceUri;

        public Uri ServiceUri { get; }
        internal abstract AuthenticationType Type { get; }
    }

    public class ArcGISTokenCredential : Credential
    {
        public ArcGISTokenCredential(Uri serviceUri, string token) : base(serviceUri) => Token = token;

        public string Token { get; }
        public bool IsSsl { get; set; }
        internal override AuthenticationType Type => AuthenticationType.Token;
    }

    public class ArcGISNetworkCredential : Credential
    {
        public ArcGISNetworkCredential(Uri serviceUri, ICredentials credentials) : base(serviceUri) => Credentials = credentials;

        public ICredentials Credentials { get; }
        internal override AuthenticationType Type => AuthenticationType.NetworkCredential;
    }

    public class AuthenticationManager
    {
        private readonly List<Credential> _credentials = new List<Credential>();

        public static AuthenticationManager Current { get; } = new AuthenticationManager();

        public IEnumerable<Credential> Credentials
        {
            get { lock (_credentials) return _credentials.ToList(); }
        }

        public void AddCredential(Credential credential)
        {
            lock (_credentials) _credentials.Add(credential);
        }

        public void RemoveCredential(Credential credential)
        {
            lock (_credentials) _credentials.Remove(credential);
        }

        /// <summary>The first credential of the given type whose service is on the same host.</summary>
        public Credential FindCredential(Uri requestUri, AuthenticationType type)
        {
            lock (_credentials)
                return _credentials.FirstOrDefault(c => c.Type == type && c.ServiceUri != null
                    && Uri.Compare(c.ServiceUri, requestUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}

namespace Esri.ArcGISRuntime.Tasks.Geocoding
{
    public class GeocodeResult
    {
        public string Label { get; set; }
    }

    public class LocatorTask
    {
        private LocatorTask(Uri uri) => Uri = uri;

        public Uri Uri { get; }

        public static Task<LocatorTask> CreateAsync(Uri uri) => Task.FromResult(new LocatorTask(uri));

        /// <summary>
        /// Always yields no results without calling a service, unlike ArcGIS Runtime, which asks
        /// the locator service for addresses near the point.
        /// </summary>
        public Task<IReadOnlyList<GeocodeResult>> ReverseGeocodeAsync(MapPoint location) =>
            Task.FromResult<IReadOnlyList<GeocodeResult>>(new GeocodeResult[0]);
    }
}
