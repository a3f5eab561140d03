using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using ApiServer;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using LorveNex.Tests.Common;
using LorveNex.Tests.LocalStorage;
using MvvmCross;
using PelraRio;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.OldModels;
using Wellaro.Xamarin.Images;
using Xunit;

namespace LorveNex.Tests.Api
{
    /// <summary>
    /// The backend stand-in, started once in this process on a free loopback port, and the app's
    /// ApiService pointed at it, built and registered as in ApiTests.
    /// </summary>
    [Collection(StoreCollection.Name)]
    public abstract class ServerTestBase : StoreTestBase
    {
        protected const string Password = "secret-42";

        /// <summary>
        /// Lazy makes the server start at most once, on first use. Port 0 lets the system choose a
        /// free loopback port, and after StartAsync the address it actually bound is read from
        /// Urls.
        /// </summary>
        private static readonly Lazy<string> ServerUrl = new Lazy<string>(() =>
        {
            // Warning-level logging keeps the server's per-request logs out of the test output.
            var app = Server.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            app.StartAsync().GetAwaiter().GetResult();
            return app.Urls.First();
        });

        protected readonly ApiService Api;

        /// <summary>
        /// migrate is false for the store base, and the config is registered before ApiService is
        /// built. ApiService is given the config object itself.
        /// </summary>
        protected ServerTestBase() : base(migrate: false)
        {
            var ioc = Mvx.IoCProvider;
            var config = Fake<IAppConfig>();
            ((ApiTests.FakeProxy)(object)config).ServerUrl = ServerUrl.Value;
            ioc.RegisterSingleton(config);
            // Image resizing and analysis are faked. Each HttpClient comes from Clients below.
            Api = new ApiService(ioc.Resolve<IDeviceSpecific>(), Fake<IResizeImageCommand>(), Fake<IAnalyseImageCommand>(), config, new Clients());
            ioc.RegisterSingleton(Api);
        }

        protected sealed class Angler
        {
            public string Id, Email, Handle, Jwt, Refresh;
            /// <summary>
            /// Parse throws if the server's id is not a GUID.
            /// </summary>
            public Guid Guid => Guid.Parse(Id);
        }

        /// <summary>Registers and signs in as the app does, and acts as that angler from then on.</summary>
        protected async Task<Angler> SignUp(string name)
        {
            // Guid suffixes keep emails and handles unique across tests that share the one server.
            // The handle uses the first 8 hex digits.
            var email = $"{name}-{Guid.NewGuid():N}@example.com";
            var handle = name + Guid.NewGuid().ToString("N").Substring(0, 8);
            var registered = await Api.UserRegister(new UserModelForCreate { Email = email, Password = Password, UserHandle = handle, FirstName = name, LastName = "Tester" });
            Assert.True(registered.Payload.Success);
            var login = (await Api.UserLogin(new LoginModel(email, Password))).Payload;
            // The login must return the same user id that registration reported.
            Assert.Equal(registered.Payload.UserID, login.Id);
            var angler = new Angler { Id = login.Id, Email = email, Handle = handle, Jwt = login.ActiveJWTToken, Refresh = login.RefreshToken };
            Act(angler);
            return angler;
        }

        /// <summary>
        /// Saves the angler's JWT, id, email, handle and refresh token as the local login. This is
        /// shared static state, so the last Act decides who later calls act as.
        /// </summary>
        protected static void Act(Angler a) => LoginManager.SaveLoginKeyLocally(a.Jwt, a.Id, a.Email, a.Handle, a.Refresh);

        protected async Task MakeFriends(Angler a, Angler b)
        {
            Act(a);
            Assert.True((await Api.SendRequestAsync(b.Id)).Success);
            Act(b);
            // Ends acting as b. Callers that save data next do so as b.
            await Api.AcceptRequestAsync(a.Id);
        }

        protected static readonly TripParticipant[] NoOne = new TripParticipant[0];

        /// <summary>
        /// Each time is stored both as ticks and as a round-trip ("o") string. Leaving end null
        /// leaves TripEnd and TripEndDto null.
        /// </summary>
        protected static Trip NewTrip(string name, DateTimeOffset start, DateTimeOffset changed, DateTimeOffset? end = null, long? serverId = null) => new Trip
        {
            Name = name, ServerId = serverId, Permissions = Permissions.FriendsOnly,
            TripStart = start.Ticks, TripStartDto = start.ToString("o"), LastUpdated = changed.Ticks, LastUpdatedDto = changed.ToString("o"),
            TripEnd = end?.Ticks, TripEndDto = end?.ToString("o"),
        };

        /// <summary>
        /// Every call on the fake goes to ApiTests.FakeProxy.
        /// </summary>
        private static T Fake<T>() where T : class => DispatchProxy.Create<T, ApiTests.FakeProxy>();

        private sealed class Clients : IHttpClientProvider
        {
            /// <summary>
            /// A new HttpClient is handed out on every call.
            /// </summary>
            public HttpClient GetClient() => new HttpClient();
        }
    }
}
