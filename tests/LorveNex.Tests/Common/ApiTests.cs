/*
 * Tests the API client against a real loopback HTTP listener that records every request and
 * answers through a reply function each test sets. The constructor registers a proxy config
 * pointing at the listener, a messenger hub, the ApiService and a lazily built image sync service
 * in the IoC container. It then stores an old token pair, and only after that migrates the store.
 * Each test sets LocalServer.Reply, calls the client, and checks the result fields, the recorded
 * request order and the stored tokens. Dispose closes the listener before the base teardown runs.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using LorveNex.Tests.LocalStorage;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json.Linq;
using PelraRio;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Sync.Helpers;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository.Trips;
using PelraRio.OldModels;
using Wellaro.Xamarin.Images;
using Xunit;

namespace LorveNex.Tests.Common
{
    /// <summary>
    /// The API client against a local HTTP listener: how replies are read, the token refresh on a
    /// 401, and the trip upload that takes the server's copy on a conflict.
    /// </summary>
    [Collection(StoreCollection.Name)]
    public class ApiTests : StoreTestBase, IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every instance of this class: the factory registered below
        /// creates it once with ??= and later constructors reuse that instance.
        /// </summary>
        private static ImageSyncService _imageSync;
        private readonly LocalServer _server = new LocalServer();
        private readonly ApiService _api;

        public ApiTests() : base(migrate: false)
        {
            var ioc = Mvx.IoCProvider;
            // The proxy answers only ServerUrlApiV1, with the listener URL; every other config
            // member returns its default.
            var config = Fake<IAppConfig>(_server.Url);
            ioc.RegisterSingleton(config);
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            // Clients hands out a new HttpClient on every request, so no client state carries over
            // between calls.
            _api = new ApiService(ioc.Resolve<IDeviceSpecific>(), Fake<IResizeImageCommand>(), Fake<IAnalyseImageCommand>(), config, new Clients());
            ioc.RegisterSingleton(_api);
            ioc.RegisterSingleton(() => _imageSync ??= new ImageSyncService());
            // The refresh test expects exactly these "old-jwt" and "old-refresh" values in the
            // headers and refresh body.
            LoginManager.SaveLoginKeyLocally("old-jwt", Guid.NewGuid().ToString(), "angler@example.com", "angler", "old-refresh");
            Migrate();
        }

        [Fact]
        public async Task Replies_StatusDecidesSuccessPayloadAndMessage()
        {
            // Each row gives the status and body the server returns and the expected result. For
            // example, 500 with a JSON Detail yields "Disk full", and 404 with a quoted JSON
            // string yields the bare string. 502 with no body yields "Unknown Error", and 409
            // still parses the payload 9.
            var cases = new (int status, string body, bool success, int payload, string message)[]
            {
                (200, "5", true, 5, null), (201, "6", true, 6, null), (202, "7", true, 7, null), (204, "", true, 0, null),
                (408, "", false, 0, "TimedOut"), (403, "x", false, 0, "Forbidden"), (409, "9", false, 9, "Conflict"),
                (500, "{\"ErrorCode\":\"E1\",\"Detail\":\"Disk full\"}", false, 0, "Disk full"),
                (400, "{\"Message\":\"Bad request\"}", false, 0, "Bad request"),
                (404, "\"No such angler\"", false, 0, "No such angler"), (502, "", false, 0, "Unknown Error"),
            };
            foreach (var c in cases)
            {
                // The listener reads Reply at each request, so replacing it here changes the
                // answer for this case only.
                _server.Reply = _ => (c.status, c.body);
                var result = await _api.GetFriendCount();
                // All four fields are compared as one tuple, so a failing case shows every value
                // at once.
                Assert.Equal((c.success, c.payload, c.message, (HttpStatusCode?)c.status), (result.Success, result.Payload, result.FailureMessage, result.StatusCode));
            }
        }

        [Fact]
        public async Task Unauthorized_SwapsTheTokenPairOnceAndStillFails()
        {
            var userId = LoginManager.UserId;
            // Only the refresh path succeeds; every other path answers 401.
            _server.Reply = r => r.Path == "/api/v3/accounts/refresh" ? (200, "{\"Jwt\":\"new-jwt\",\"RefreshToken\":\"new-refresh\"}") : (401, "");

            var result = await _api.GetFriendCount();

            Assert.Equal("Unauthorized, token refreshed", result.FailureMessage);
            // Exactly two requests are made: the original call and one refresh. The original call
            // is not retried after the refresh.
            Assert.Equal(new[] { "/api/v1/Profile/GetFriendCount", "/api/v3/accounts/refresh" }, _server.Requests.Select(r => r.Path));
            // Requests is a FIFO queue, so First is the original call, which still carried the old
            // token.
            Assert.Equal("old-jwt", _server.Requests.First().Authorization);
            var sent = JObject.Parse(_server.Requests.Last().Body);
            // The refresh body carries the user id, the expired JWT and the refresh token.
            Assert.Equal((userId, "old-jwt", "old-refresh"), ((string)sent["UserId"], (string)sent["ExpiredJwt"], (string)sent["ValidRefreshToken"]));
            Assert.Equal(("new-jwt", "new-refresh"), (LoginManager.LoginToken, LoginManager.RefreshToken));
        }

        [Fact]
        public async Task Login_WrongCredentials_FailsWithoutARefresh()
        {
            // A 401 body that is a JSON string literal becomes the failure message without its
            // quotes.
            _server.Reply = _ => (401, "\"Invalid credentials provided.\"");

            var result = await _api.UserLogin(new LoginModel("angler@example.com", "wrong"));

            Assert.Equal("Invalid credentials provided.", result.FailureMessage);
            // A 401 on login makes no refresh request and leaves the stored token unchanged.
            Assert.Equal(new[] { "/api/v3/accounts/login" }, _server.Requests.Select(r => r.Path));
            Assert.Equal("old-jwt", LoginManager.LoginToken);
        }

        [Fact]
        public async Task TripUpload_OnConflictTakesTheServerCopy()
        {
            var trips = new TripRepository();
            var start = DateTimeOffset.Now.AddHours(-2);
            // ShouldSync is true, so the upload picks this trip.
            var local = new Trip { Name = "Mine", TripStart = start.Ticks, TripStartDto = start.ToString(System.Globalization.CultureInfo.InvariantCulture),
                LastUpdated = start.Ticks, LastUpdatedDto = start.ToString(System.Globalization.CultureInfo.InvariantCulture), ShouldSync = true };
            var id = trips.Insert(local).Payload;
            // The trips endpoint answers 409 with a server copy whose id is 77; any other path
            // gets 404.
            _server.Reply = r => r.Path == "/api/v1/trips"
                ? (409, "{\"TripId\":77,\"LocationName\":\"Server copy\",\"TripStart\":\"" + start.ToString("o") + "\",\"LastUpdated\":\"" + DateTimeOffset.Now.ToString("o") + "\"}")
                : (404, "");
            // TrySetResult ignores repeated messages, so the first one published is the one
            // checked.
            var announced = new TaskCompletionSource<TripsSyncedMessage>();
            // A strong reference keeps the handler alive for as long as the token is held.
            var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<TripsSyncedMessage>(m => announced.TrySetResult(m), MvxReference.Strong);

            // IoCConstruct builds SyncTrips from the registrations made in the constructor.
            Assert.True(await Mvx.IoCProvider.IoCConstruct<SyncTrips>().Upload());

            var saved = trips.GetTrip(local.Id).Payload;
            // After the conflict, the local row holds the server's name and id, and no longer
            // needs syncing.
            Assert.Equal(("Server copy", (long?)77, false), (saved.Name, saved.ServerId, saved.ShouldSync));
            // WaitAsync fails the test after 5 seconds instead of hanging if the message never
            // arrives.
            Assert.Equal(77, (await announced.Task.WaitAsync(TimeSpan.FromSeconds(5))).UpdatedTrips.Single().ServerId);
            // Keeps the subscription token reachable until the message has been checked.
            GC.KeepAlive(token);
        }

        /// <summary>
        /// Hides the base Dispose so that the listener is closed before the store teardown.
        /// </summary>
        public new void Dispose()
        {
            _server.Dispose();
            base.Dispose();
        }

        private static T Fake<T>(string serverUrl = null) where T : class
        {
            // DispatchProxy.Create returns an object derived from FakeProxy, so casting through
            // object gives access to its ServerUrl field.
            var fake = DispatchProxy.Create<T, FakeProxy>();
            ((FakeProxy)(object)fake).ServerUrl = serverUrl;
            return fake;
        }

        /// <summary>Answers the server address for ServerUrlApiV1 and defaults for everything else.</summary>
        public class FakeProxy : DispatchProxy
        {
            public string ServerUrl;

            /// <summary>
            /// Property getters are named get_X. Value-type returns get a default instance (false,
            /// 0), while void and reference-type returns get null.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.Name == "get_ServerUrlApiV1" ? ServerUrl
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }

        private sealed class Clients : IHttpClientProvider
        {
            public HttpClient GetClient() => new HttpClient();
        }

        /// <summary>Answers every request with what Reply gives and keeps what was asked.</summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// Concurrent, because Serve enqueues on a pool thread while the test reads.
            /// </summary>
            public readonly ConcurrentQueue<(string Path, string Authorization, string Body)> Requests = new ConcurrentQueue<(string, string, string)>();
            /// <summary>
            /// Until a test sets Reply, every request gets an empty 404.
            /// </summary>
            public Func<(string Path, string Body), (int Status, string Body)> Reply = _ => (404, "");
            public string Url { get; }

            public LocalServer()
            {
                // Binding port 0 lets the OS pick a free port. Stopping the probe then releases it
                // for the HttpListener.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = $"http://127.0.0.1:{port}";
                // HttpListener prefixes must end with "/".
                _listener.Prefixes.Add(Url + "/");
                _listener.Start();
                // Serve runs on the pool for the whole life of the server.
                Task.Run(Serve);
            }

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once the listener is closed, which ends the loop.
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    // The body is read in full before replying, so Reply and Requests both see it.
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var path = context.Request.Url.AbsolutePath;
                    Requests.Enqueue((path, context.Request.Headers["Authorization"], body));
                    var (status, reply) = Reply((path, body));
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(reply);
                    // An empty reply writes nothing, so a 204 or an empty error is sent with no
                    // content.
                    if (bytes.Length > 0)
                        await context.Response.OutputStream.WriteAsync(bytes);
                    // Closing the response sends it to the client.
                    context.Response.Close();
                }
            }

            /// <summary>
            /// Closing the listener also stops Serve through the exception it catches.
            /// </summary>
            public void Dispose() => _listener.Close();
        }
    }
}
