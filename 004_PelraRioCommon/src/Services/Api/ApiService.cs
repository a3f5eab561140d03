/*
 * Wraps the app's calls to its HTTP API in one class. Public methods turn local storage entities
 * or caller arguments into request models and build each URL from _appConfig.ServerUrlApiV1 plus a
 * constant from the nested Urls structs. They then send it through the PostContent, GetContent,
 * PutContent or PatchContent helpers. Those helpers build the request with CreateRequestMessage,
 * which adds the current login token and protocol version, and send it through SendAsync under a
 * per-call deadline. Transport exceptions come back as failed ApiServiceResult values instead of
 * being thrown, and replies are decoded by ResponseHelper or by hand. RefreshJwt renews tokens one
 * caller at a time under _jwtLock and can send the user back to login.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Shared.Badges;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.Account;
using JalvoTro.Web.Api.Models.AppVersion;
using JalvoTro.Web.Api.Models.BodiesOfWater;
using JalvoTro.Web.Api.Models.Catch;
using JalvoTro.Web.Api.Models.ConnectedDevices;
using JalvoTro.Web.Api.Models.Feed;
using JalvoTro.Web.Api.Models.Friends;
using JalvoTro.Web.Api.Models.Gear;
using JalvoTro.Web.Api.Models.Heartbeat;
using JalvoTro.Web.Api.Models.Notifications;
using JalvoTro.Web.Api.Models.Pack.V2;
using JalvoTro.Web.Api.Models.Profile;
using JalvoTro.Web.Api.Models.Social;
using JalvoTro.Web.Api.Models.Species;
using JalvoTro.Web.Api.Models.Tournaments;
using JalvoTro.Web.Api.Models.Trip;
using JalvoTro.Web.Api.Models.User;
using JalvoTro.Web.Api.Models.UserGear;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using JalvoTro.Web.Api.Models.Waypoint;
using JalvoTro.Web.Api.Models.Water;
using JalvoTro.Web.Api.Models.Weather;
using JalvoTro.Web.Api.Models.WeatherConditions;
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Models.UserGear;
using PelraRio.OldModels;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Managers;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Models;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Location;
using Newtonsoft.Json;
using Nito.AsyncEx;
using Plugin.Connectivity;
using Wellaro.LogicCommand;
using Wellaro.Xamarin.Images;

namespace PelraRio.Common.Services.Api
{
    using DevicePlatform = Platform;
using SpeciesModel = JalvoTro.Web.Api.Models.Species.SpeciesModel;
using SubSpeciesModel = JalvoTro.Web.Api.Models.Species.SubSpeciesModel;
using UserGearReference = JalvoTro.Web.Api.Models.UserGear.UserGearReference;

    /// <summary>
    /// Holds no session state of its own beyond the injected collaborators, the client and the JWT
    /// lock. The login token is read from LoginManager each time a request is built. A token saved
    /// by RefreshJwt is therefore picked up by the next request created, while requests already
    /// built keep the header they were made with.
    /// </summary>
    public class ApiService
    {
        /// <summary>
        /// Supplies the AppProtocolVersion header on every built request, the app Version sent at
        /// login, registration and heartbeat, and the device platform behind the Platform property.
        /// </summary>
        private readonly IDeviceSpecific _deviceSpecific;
        /// <summary>
        /// Used only by UploadUserMediaFile, to shrink an image whose wider or taller side is over
        /// 1024 pixels before it is encoded and posted.
        /// </summary>
        private readonly IResizeImageCommand _resizeImage;
        /// <summary>
        /// Reports an image's width and height so UploadUserMediaFile can decide whether a resize
        /// is needed and compute the target size.
        /// </summary>
        private readonly IAnalyseImageCommand _analyseImage;
        /// <summary>
        /// Provides ServerUrlApiV1, the base that every endpoint path is appended to, including the
        /// v2 and v3 paths, which carry their own version prefix.
        /// </summary>
        private readonly IAppConfig _appConfig;
        /// <summary>
        /// Obtained once in the constructor and reused for every call; its timeout and default
        /// Accept header are set there and apply to all requests.
        /// </summary>
        private readonly HttpClient _client;
        /// <summary>
        /// The deadline a helper uses when no timeout is passed. It is an expression-bodied
        /// property, so each read builds a fresh one-minute span.
        /// </summary>
        public TimeSpan DefaultTimeout => TimeSpan.FromMinutes(1);
        /// <summary>
        /// A shorter deadline passed by calls the user waits on, such as login, registration,
        /// purchase verification, permalink creation, current weather and forecast.
        /// </summary>
        public TimeSpan BlockingTimeout => TimeSpan.FromSeconds(15);
        /// <summary>
        /// An async mutex held for the whole of RefreshJwt. Concurrent callers refresh one after
        /// another, and a later caller starts from the tokens an earlier one saved.
        /// </summary>
        private readonly AsyncLock _jwtLock = new AsyncLock();

        /// <summary>
        /// Null-checks each dependency except httpClientProvider. A null provider fails at the
        /// GetClient call with a NullReferenceException instead of an ArgumentNullException.
        /// </summary>
        public ApiService(IDeviceSpecific deviceSpecific,IResizeImageCommand resizeImage, IAnalyseImageCommand analyseImage, IAppConfig appconfig, IHttpClientProvider httpClientProvider)
        {
            _deviceSpecific = deviceSpecific ?? throw new ArgumentNullException(nameof(IDeviceSpecific));
            _resizeImage = resizeImage ?? throw new ArgumentNullException(nameof(IResizeImageCommand));
            _analyseImage = analyseImage ?? throw new ArgumentNullException(nameof(IAnalyseImageCommand));
            _appConfig = appconfig ?? throw new ArgumentNullException(nameof(IAppConfig));

            _client = httpClientProvider.GetClient();
            // The client's own timeout is switched off because SendAsync enforces each call's
            // deadline through a CancellationTokenSource. HttpClient's default 100-second limit
            // would otherwise cut short the five-minute paged sync calls.
            _client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            // Asks for JSON on every call through the default headers, which are merged into each
            // request that CreateRequestMessage builds.
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        #region Routing-Helpers
        /// <summary>
        /// Serializes with Newtonsoft defaults into a UTF-8 body typed application/json. A null
        /// object becomes the JSON literal null, which is what the PostContent&lt;T&gt;(null, ...)
        /// callers actually send.
        /// </summary>
        private StringContent GetJsonStringContentForObject(object o)
        {
            return new StringContent(JsonConvert.SerializeObject(o), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Appends a query string only when the dictionary has entries, encoding keys and values
        /// with WebUtility.UrlEncode, which turns spaces into '+'. For example, "/x" with latitude
        /// "45.5" and longitude "-93.2" becomes "/x?latitude=45.5&amp;longitude=-93.2". An empty
        /// dictionary returns the URL unchanged. The URL passed in must not already contain a '?'.
        /// </summary>
        private string GetKeyValuePairs(Dictionary<string, string> keyValuePairs, string requestString)
        {
            if (keyValuePairs.Count > 0)
            {
                requestString += "?";
                // Parameters appear in the dictionary's enumeration order. A null value encodes to
                // null, which concatenates as nothing and leaves "key=" in the query.
                requestString += string.Join("&", keyValuePairs.Select(t => WebUtility.UrlEncode(t.Key) + "=" + WebUtility.UrlEncode(t.Value)));
            }

            return requestString;
        }

        /// <summary>
        /// Posts with no body and returns the raw response for the caller to inspect. It takes no
        /// refreshJwtOnUnauthorized flag, and callers such as RemoveNotification and
        /// AcceptRequestAsync only convert the outcome.
        /// </summary>
        private async Task<ApiServiceResult<HttpResponseMessage>> PostContent(string url, CancellationToken cancelToken = default, TimeSpan? timeout = null)
        {
            // Disposing the request after SendAsync returns releases only the request and its
            // content. The returned response and its body stream stay with the caller.
            using (var request = CreateRequestMessage(url, HttpMethod.Post))
            {
                return await SendAsync(request, timeout, cancelToken);
            }
        }

        /// <summary>
        /// Serializes obj as the JSON body and hands back the raw response. Callers check its
        /// status and dispose it themselves, usually through ResponseHelper inside a using block.
        /// </summary>
        private async Task<ApiServiceResult<HttpResponseMessage>> PostContent(object obj, string url, CancellationToken cancelToken = default, TimeSpan? timeout = null, bool refreshJwtOnUnauthorized = true)
        {
            using (var request = CreateRequestMessage(url, HttpMethod.Post, GetJsonStringContentForObject(obj)))
            {
                return await SendAsync(request, timeout, cancelToken, refreshJwtOnUnauthorized);
            }
        }

        /// <summary>
        /// A body-less POST whose reply is decoded into T by SendAsync&lt;T&gt;. It serves action
        /// endpoints whose arguments ride in the URL, such as BumpFeedItem and UnfriendAsync.
        /// </summary>
        private async Task<ApiServiceResult<T>> PostContent<T>(string url, CancellationToken cancelToken = default, TimeSpan? timeout = null, bool refreshJwtOnUnauthorized = true)
        {
            using (var request = CreateRequestMessage(url, HttpMethod.Post))
            {
                return await SendAsync<T>(request, timeout, cancelToken, refreshJwtOnUnauthorized);
            }
        }

        /// <summary>
        /// A JSON-body POST decoded into T. Most sync save methods and the AfterDate delta queries
        /// take this path.
        /// </summary>
        private async Task<ApiServiceResult<T>> PostContent<T>(object obj, string url, CancellationToken cancelToken = default, TimeSpan? timeout = null, bool refreshJwtOnUnauthorized = true)
        {
            using (var request = CreateRequestMessage(url, HttpMethod.Post, GetJsonStringContentForObject(obj)))
            {
                return await SendAsync<T>(request, timeout, cancelToken, refreshJwtOnUnauthorized);
            }
        }

        /// <summary>
        /// Sends the map as a JSON object with the PATCH verb, built from its string name, so only
        /// the keys present in the map reach the server. PatchTrip is the one caller.
        /// </summary>
        private async Task<ApiServiceResult<T>> PatchContent<T>(Dictionary<string, object> map, string url, CancellationToken cancelToken = default, TimeSpan? timeout = null)
        {
            using (var request = CreateRequestMessage(url, new HttpMethod("PATCH"), GetJsonStringContentForObject(map)))
            {
                return await SendAsync<T>(request, timeout, cancelToken);
            }
        }
        /// <summary>
        /// A PUT with a JSON body that returns the raw response. PutWaypoint, PutCatch and the user
        /// update methods decode it themselves with ResponseHelper.
        /// </summary>
        private async Task<ApiServiceResult<HttpResponseMessage>> PutContent(object obj, string url, CancellationToken cancelToken = default, TimeSpan? timeout = null)
        {
            using (var request = CreateRequestMessage(url, HttpMethod.Put, GetJsonStringContentForObject(obj)))
            {
                return await SendAsync(request, timeout, cancelToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A GET whose query string is built by GetKeyValuePairs from the dictionary. It serves
        /// USGSSiteSearch, GetDeviceType and the legacy delta queries.
        /// </summary>
        private async Task<ApiServiceResult<HttpResponseMessage>> GetContent(Dictionary<string, string> keyValuePairs, string url, CancellationToken cancelToken = default, TimeSpan? timeout = null)
        {
            var requestString = url;
            requestString = GetKeyValuePairs(keyValuePairs, requestString);

            using (var request = CreateRequestMessage(requestString, HttpMethod.Get))
            {
                 return await SendAsync(request, timeout, cancelToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A GET that also carries a JSON body. The content and the request are both disposed when
        /// SendAsync&lt;T&gt; completes.
        /// </summary>
        private async Task<ApiServiceResult<T>> GetContent<T>(string url, object content, CancellationToken cancelToken = default, TimeSpan? timeout = null)
        {
            using (var jsonContent = GetJsonStringContentForObject(content))
            using (var request = CreateRequestMessage(url, HttpMethod.Get, jsonContent))
            {
                return await SendAsync<T>(request, timeout, cancelToken).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// A plain GET decoded into T. The feed, profile, friend and leaderboard lookups go through
        /// here.
        /// </summary>
        private async Task<ApiServiceResult<T>> GetContent<T>(string url, CancellationToken cancelToken = default, TimeSpan? timeout = null)
        {
            using (var request = CreateRequestMessage(url, HttpMethod.Get))
            {
                return await SendAsync<T>(request, timeout, cancelToken).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// A plain GET returning the raw response. It serves callers that read bytes, check status
        /// codes by hand, or only need to know whether the call went through.
        /// </summary>
        private async Task<ApiServiceResult<HttpResponseMessage>> GetContent(string url, CancellationToken cancelToken = default, TimeSpan? timeout = null)
        {
            var request = CreateRequestMessage(url, HttpMethod.Get);
            return await SendAsync(request, timeout, cancelToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends under a deadline of timeout, or DefaultTimeout when null, linked with the caller's
        /// token, so whichever fires first cancels the send. Any HTTP status, 4xx and 5xx included,
        /// comes back as a success carrying the response and its status. Only exceptions, such as
        /// network errors, deadline or caller cancellation, or an invalid request, become a failure
        /// holding the exception message.
        /// </summary>
        private async Task<ApiServiceResult<HttpResponseMessage>> SendAsync(HttpRequestMessage request, TimeSpan? timeout = null, CancellationToken cancelToken = default, bool refreshJwtOnUnauthorized = true)
        {               
            try
            {
                using (var timeoutCts = new CancellationTokenSource(timeout ?? DefaultTimeout))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, cancelToken))
                {
                    // ResponseHeadersRead returns as soon as headers arrive, and both token
                    // sources are disposed on return. The deadline therefore covers connecting and
                    // receiving headers, but not the body reads callers do afterwards.
                    var httpResult = await _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, linkedCts.Token).ConfigureAwait(false);
                    return ApiServiceResult<HttpResponseMessage>.IsSuccess(httpResult, httpResult.StatusCode);
                }
            }
            catch (Exception e)
            {
                // No status code is given to IsFailure here. RefreshJwt tests StatusCode.HasValue
                // to tell this transport case apart from a server reply.
                return ApiServiceResult<HttpResponseMessage>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Decodes in two stages. A transport failure without a response is passed on as it is;
        /// otherwise ResponseHelper&lt;T&gt;.ProcessResult turns the response into a typed result
        /// and receives the refreshJwtOnUnauthorized flag.
        /// </summary>
        private async Task<ApiServiceResult<T>> SendAsync<T>(HttpRequestMessage request, TimeSpan? timeout = null, CancellationToken cancelToken = default, bool refreshJwtOnUnauthorized = true)
        {

            var result = await SendAsync(request, timeout, cancelToken).ConfigureAwait(false);
            // Payload is null only when SendAsync caught an exception. This passes transport
            // failures through without involving ResponseHelper.
            if (result.Failure && result.Payload == null)
            {
                return ApiServiceResult<T>.IsFailure(result);
            }
            
            return await ResponseHelper<T>.ProcessResult(result.Payload, refreshJwtOnUnauthorized);
        }

        /// <summary>
        /// Downloads with HttpClient.GetByteArrayAsync directly, so the request skips
        /// CreateRequestMessage and carries only the client's default headers, with no
        /// Authorization or AppProtocolVersion. GetByteArrayAsync throws on a non-success status.
        /// That makes OK the only status a success from here reports, and every error becomes a
        /// failure with the exception message.
        /// </summary>
        private async Task<ApiServiceResult<byte[]>> GetByteArrayAsync(string requestUri, TimeSpan? timeout = null, CancellationToken cancelToken = default)
        {
            var timeoutCts = new CancellationTokenSource(timeout ?? DefaultTimeout);
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, cancelToken);
            try
            {
                // WaitAsync from Nito.AsyncEx ends the await when the linked token fires. The
                // token is not handed to GetByteArrayAsync itself, so it ends the wait rather than
                // the transfer.
                var data = await _client.GetByteArrayAsync(requestUri).WaitAsync(linkedCts.Token);
                return ApiServiceResult<byte[]>.IsSuccess(data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                return ApiServiceResult<byte[]>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Builds every request except those of GetByteArrayAsync. The URL must be absolute, or new
        /// Uri throws UriFormatException. Since this runs before SendAsync's try block, that
        /// exception reaches the public caller instead of becoming a failure result.
        /// </summary>
        private HttpRequestMessage CreateRequestMessage(string url, HttpMethod method, HttpContent content = null)
        {
            var request = new HttpRequestMessage
            {
                Method = method,
                RequestUri = new Uri(url)
            };

            // The token is added unvalidated and exactly as LoginManager stores it, with no scheme
            // prefix added here. It is read when the request is built, so a request made before a
            // refresh keeps the old value.
            request.Headers.TryAddWithoutValidation("Authorization", LoginManager.LoginToken);
            // Every request built here carries the client's protocol version next to the token.
            request.Headers.TryAddWithoutValidation("AppProtocolVersion", _deviceSpecific.AppProtocolVersion);

            if (content != null)
            {
                request.Content = content;
            }

            return request;
        }

        /// <summary>
        /// Nested structs used only as namespaces for string constants; no instance is ever
        /// created. Each API version has its own Prefix, and callers append the public constants to
        /// _appConfig.ServerUrlApiV1, filling those with {0} through string.Format.
        /// </summary>
        private struct Urls
        {
            public struct Api
            {
                public struct V1
                {
                    /// <summary>
                    /// Private, but visible to the structs nested inside V1, which build their own
                    /// prefixes from it.
                    /// </summary>
                    private const string Prefix = "/api/v1/";
                    
                    public struct Accounts
                    {
                        private const string AccountsPrefix = Prefix + "accounts/";

                        public const string RecoverPassword = AccountsPrefix + "RecoverPassword";
                    }

                    public struct AppVersion
                    {
                        private const string AppVersionPrefix = Prefix + "appversion/";

                        /// <summary>
                        /// The bare resource path. GetMinimumVersion adds a slash and the platform
                        /// name after it, and WhatsNew adds an action name.
                        /// </summary>
                        public const string Endpoint = AppVersionPrefix;
                        public const string WhatsNew = AppVersionPrefix + "GetWhatsNew/";
                    }

                    public struct BodiesOfWater
                    {
                        private const string BodyOfWaterPrefix = Prefix + "BodyOfWater/";

                        /// <summary>
                        /// The {0} placeholder takes a body-of-water id through string.Format.
                        /// </summary>
                        public const string Get = BodyOfWaterPrefix + "{0}";
                        public const string NearLocation = BodyOfWaterPrefix + "NearLocation";
                        public const string GetList = BodyOfWaterPrefix + "GetList";
                    }

                    /// <summary>
                    /// These two paths carry no /api/v1/ prefix and are appended straight to the
                    /// base, so the device type call goes to base + "/DeviceType".
                    /// </summary>
                    public struct ConnectedDevices {
                        
                        public const string DeviceType = "/DeviceType";
                        public const string DeviceHealth = "/DeviceHealth";
                    }

                    public struct FeatureProducts
                    {
                        private const string FeaturedPrefix = Prefix + "Featured/";

                        public const string FeaturedProducts = FeaturedPrefix + "Products";
                    }

                    public struct Feed
                    {
                        private const string FeedPrefix = Prefix + "Feed/";

                        /// <summary>
                        /// {0} takes the user id. GetProfileFeedItems then starts its query with
                        /// "?", because this path has none.
                        /// </summary>
                        public const string GetProfileFeedItems = FeedPrefix + "GetFeedItems/{0}";
                        public const string GetFeedItem = FeedPrefix + "GetFeedItem";
                        public const string GetFeedItems = FeedPrefix + "GetFeedItems";
                        public const string GetFeedItemPhotos = FeedPrefix + "GetFeedItemPhotos";
                        public const string BumpFeedItem = FeedPrefix + "BumpFeedItem";
                        public const string CommentOnFeedItem = FeedPrefix + "CommentOnFeedItem";
                    }

                    public struct Friends
                    {
                        private const string FriendsPrefix = Prefix + "Friends/";

                        /// <summary>
                        /// FriendsList is the bare prefix. Every other path here takes a friend
                        /// code or user id in {0}.
                        /// </summary>
                        public const string FriendsList = FriendsPrefix;
                        public const string Accept = FriendsPrefix + "Accept/{0}";
                        public const string Decline = FriendsPrefix + "Decline/{0}";
                        public const string Add = FriendsPrefix + "Add/{0}";
                        public const string Remove = FriendsPrefix + "Remove/{0}";
                        public const string Block = FriendsPrefix + "Block/{0}";
                        public const string Unblock = FriendsPrefix + "Unblock/{0}";
                        public const string SendRequest = FriendsPrefix + "SendRequest/{0}";
                        public const string Unfriend = FriendsPrefix + "Unfriend/{0}";
                    }

                    public struct Gear
                    {
                        private const string GearPrefix = Prefix + "Gear/";
                        public const string GetBrandsAfterDate = GearPrefix + "/GetBrandsAfterDate";
                        public const string GetColorsAfterDate = GearPrefix + "/GetColorsAfterDate";
                        public const string GetGearTypesAfterDate = GearPrefix + "/GetGearTypesAfterDate";
                        public const string GetGearCategoriesAfterDate = GearPrefix + "/GetGearCategoriesAfterDate";
                        public const string GetGearFamiliesAfterDate = GearPrefix + "/GetGearFamiliesAfterDate";
                        public const string GetGearItemsAfterDate = GearPrefix + "/GetGearItemsAfterDate";
                        public const string GetTopPerformingLures = GearPrefix + "/TopPerformingLures";
                        
                        /// <summary>
                        /// The tackle paths sit in this struct beside the gear paths but are built
                        /// on their own tackle prefix.
                        /// </summary>
                        private const string TacklePrefix = Prefix + "Tackle/";

                        public const string GetInitialKayakData = TacklePrefix + "/GetInitialKayakData";
                        public const string GetInitialRodData = TacklePrefix + "/GetInitialRodData";

                        /// <summary>
                        /// Nested inside Gear only for grouping. Its prefix is built from the v1
                        /// Prefix directly, not from GearPrefix.
                        /// </summary>
                        public struct UserGear
                        {
                            private const string UserGearPrefix = Prefix + "UserGear/";

                            public const string GetUserRigAfterDate = UserGearPrefix + "GetUserRigsAfterDate";
                            public const string GetUserGearAfterDate = UserGearPrefix + "GetUserGearAfterDate";
                            public const string SaveUserGear = UserGearPrefix + "SaveUserGear";
                            public const string SaveUserRig = UserGearPrefix + "SaveUserRig";
                        }
                    }

                    public struct Images
                    {
                        private const string ImagesPrefix = Prefix + "images/";

                        /// <summary>
                        /// Upload and download share the images prefix. The download methods add
                        /// their file name, owner id or media type as query parameters.
                        /// </summary>
                        public const string GetUserMedia = ImagesPrefix + "filenames";
                        public const string UploadUserMediaModel = ImagesPrefix + "UploadUserMedia";
                        public const string DownloadUserMedia = ImagesPrefix + "DownloadUserFile";
                        public const string DownloadSharedUserFile = ImagesPrefix + "DownloadSharedUserFile";
                        public const string DownloadZaldevanFile = ImagesPrefix + "DownloadZaldevanFile";
                    }

                    public struct Notifications
                    {
                        private const string NotificationsPrefix = Prefix + "Notifications/";

                        public const string GetNotifications = NotificationsPrefix + "GetNotifications";
                        public const string ClearNotification = NotificationsPrefix + "ClearNotification";
                    }

                    public struct Packs
                    {
                        private const string PacksPrefix = Prefix + "Packs/";

                        public const string AfterDate = PacksPrefix + "GetOwnedAndPurchasedPacksAfterDate";
                    }

                    public struct Profile
                    {
                        private const string ProfilePrefix = Prefix + "Profile/";

                        public const string GetProfile = ProfilePrefix + "GetProfile/{0}";
                        public const string GetFriends = ProfilePrefix + "GetFriends";
                        public const string GetFriendCount = ProfilePrefix + "GetFriendCount";
                        public const string GetAnglersYouMayKnow = ProfilePrefix + "GetAnglersYouMayKnow";
                        public const string GetZaldevanExperts = ProfilePrefix + "GetExperts";
                        public const string SearchForAnglers = ProfilePrefix + "SearchForAnglers";
                        public const string GetLiveAnglers = ProfilePrefix + "GetLiveAnglers";
                        public const string GetBumpers = ProfilePrefix + "GetBumpers";
                        public const string GetChallenges = ProfilePrefix + "GetChallenges";
                    }

                    public struct Shares
                    {
                        /// <summary>
                        /// This prefix has no trailing slash, so its members add their own leading
                        /// slash. The bare Endpoint serves permalink creation, and
                        /// GetSharedUserGear appends a public lookup path to it.
                        /// </summary>
                        private const string SharesPrefix = Prefix + "shares";

                        public const string Endpoint = SharesPrefix;
                        public const string Statistics = SharesPrefix + "/statistics";
                        public const string ShareToFriends = SharesPrefix + "/ShareToFriends";
                        public const string ShareChallengeToFriends = SharesPrefix + "/ShareChallengeToFriends";
                    }

                    public struct Species
                    {
                        private const string SpeciesPrefix = Prefix + "species/";

                        public const string AfterDate = SpeciesPrefix + "GetSpeciesAfterDate";
                    }

                    /// <summary>
                    /// Shares the species prefix with Species; only the final action name differs.
                    /// </summary>
                    public struct SubSpecies
                    {
                        private const string SpeciesPrefix = Prefix + "species/";

                        public const string AfterDate = SpeciesPrefix + "GetSubSpeciesAfterDate";
                    }

                    public struct Tournaments
                    {
                        private const string TournamentsPrefix = Prefix + "Tournaments/";

                        public const string GetTournamentsAfterDate = TournamentsPrefix +"GetTournamentsAfterDate";
                        public const string GetMyParticipationAfterDate = TournamentsPrefix +"GetMyParticipationAfterDate";
                        public const string SaveParticipation = TournamentsPrefix +"SaveParticipation";
                        public const string FriendLeaderboard = TournamentsPrefix + "FriendLeaderboard";
                        public const string ParticipatingCatches = TournamentsPrefix + "ParticipatingCatches";
                    }

                    /// <summary>
                    /// These trip sub-resources are bare collection paths with no trailing slash,
                    /// and the save methods POST straight to them.
                    /// </summary>
                    public struct TripCasts
                    {
                        private const string TripCastsPrefix = Prefix + "casts";

                        public const string Endpoint = TripCastsPrefix;
                    }

                    public struct TripMethods
                    {
                        private const string TripMethodsPrefix = Prefix + "tripMethods";

                        public const string Endpoint = TripMethodsPrefix;
                    }

                    public struct TripPathPoints
                    {
                        private const string TripPathPointsPrefix = Prefix + "trippaths";

                        public const string Endpoint = TripPathPointsPrefix;
                        public const string AfterDate = TripPathPointsPrefix + "/AfterDate";
                        public const string AfterDateActiveTrip = TripPathPointsPrefix + "/AfterDate/ActiveTrip";
                        public const string AfterDateCompletedTrip = TripPathPointsPrefix + "/AfterDate/CompletedTrip";
                    }

                    public struct TripTimeTracking
                    {
                        private const string TripTimeTrackPrefix = Prefix + "tripTimeTrack";

                        public const string Endpoint = TripTimeTrackPrefix;
                    }

                    public struct Trips
                    {
                        private const string TripsPrefix = Prefix + "trips";

                        public const string Endpoint = TripsPrefix;
                        public const string AfterDate = TripsPrefix + "/AfterDate";
                        /// <summary>
                        /// {0} is a trip server id, so 42 gives "/api/v1/trips/42/conditions" after
                        /// the v1 prefix.
                        /// </summary>
                        public const string WeatherForTrip = TripsPrefix + "/{0}/conditions";
                        public const string BackfilledWeatherForTrip = TripsPrefix + "/{0}/backfilledconditions";
                    }

                    public struct UserBadges
                    {
                        private const string UserBadgesPrefix = Prefix + "userbadges/";

                        public const string GetUserBadgesAfterDate = UserBadgesPrefix + "GetUserBadgesAfterDate";
                        public const string SaveUserBadge = UserBadgesPrefix + "SaveUserBadge";
                    }

                    public struct Users
                    {
                        private const string UsersPrefix = Prefix + "users/";

                        public const string UpdateUser = UsersPrefix;
                        
                        public const string UpdateProfile = UsersPrefix + "UpdateProfile";
                        public const string RegisterNotificationToken = UsersPrefix + "RegisterNotificationToken";
                    }

                    public struct Weather
                    {
                        private const string WeatherPrefix = Prefix + "weatherconditions";

                        public const string Forecast = WeatherPrefix + "/Forecast";
                    }

                }

                /// <summary>
                /// Like the v1 paths, these carry their full /api/v2/ prefix and are appended to
                /// ServerUrlApiV1, so that base is the server root for every version.
                /// </summary>
                public struct V2
                {
                    private const string Prefix = "/api/v2/";

                    public struct ArcGIS
                    {
                        public const string ArcGISToken = Prefix + "esri/token";
                    }

                    public struct Friends
                    {
                        private const string FriendsPrefix = Prefix + "Friends/";
                        public const string Accept = FriendsPrefix + "Accept/{0}";
                    }

                    public struct Heartbeat
                    {
                        public const string Pulse = Prefix + "heartbeat";
                    }

                    public struct Subscriptions
                    {
                        /// <summary>
                        /// Public, unlike the other prefixes, because GetSubscriptions GETs the
                        /// bare prefix itself.
                        /// </summary>
                        public const string SubscriptionsPrefix = Prefix + "subscriptions/";

                        public const string VerifySubscriptionPurchaseGoogle = SubscriptionsPrefix + "google";
                        public const string VerifySubscriptionPurchaseApple = SubscriptionsPrefix + "apple";
                    }

                    public struct Tournaments
                    {
                        private const string TournamentsPrefix = Prefix + "Tournaments/";

                        public const string FriendLeaderboard = TournamentsPrefix + "FriendLeaderboard";
                    }

                    public struct TripTimeTracking
                    {
                        private const string TripTimeTrackPrefix = Prefix + "TripTimeTrack";

                        public const string Endpoint = TripTimeTrackPrefix + "/SaveTripTimeTrack";
                    }

                    public struct Weather
                    {
                        private const string WeatherPrefix = Prefix + "weatherconditions/";

                        public const string InsertWeatherCondition = WeatherPrefix + "InsertWeatherCondition";
                        public const string CurrentConditions = WeatherPrefix + "CurrentWeatherConditions";
                        public const string CurrentWaterData = WeatherPrefix + "CurrentWaterData";
                        public const string AfterDate = WeatherPrefix + "GetWeatherConditionsAfterDate";
                    }
                }

                /// <summary>
                /// Login, token refresh, external sign-in, registration, Apple linking and account
                /// deletion all live under the v3 accounts prefix.
                /// </summary>
                public struct V3
                {
                    private const string Prefix = "/api/v3/";

                    public struct Accounts
                    {
                        private const string AccountsPrefix = Prefix + "accounts/";

                        public const string Login = AccountsPrefix + "login";
                        public const string RefreshJwt = AccountsPrefix + "refresh";
                        public const string ExternalLoginFacebook = AccountsPrefix + "login/facebook";
                        public const string ExternalLoginGoogle = AccountsPrefix + "login/google";
                        public const string ExternalLoginApple = AccountsPrefix + "login/apple";
                        public const string CreateLoginZaldevan = AccountsPrefix + "users";
                        public const string LinkApple = AccountsPrefix + "users/linkApple";
                        public const string DeleteAccount = AccountsPrefix + "DeleteAccount";
                    }

                    public struct Gis
                    {
                        private const string GisPrefix = Prefix + "gis/";

                        public const string UsgsSites = GisPrefix + "usgssites";
                    }

                    public struct Heartbeat
                    {
                        public const string Pulse = Prefix + "heartbeat";
                    }

                    public struct UserFeedback {
                        public const string Endpoint = Prefix + "userfeedback";
                    }

                    /// <summary>
                    /// Catches are saved through these same waypoint paths by PostCatch and
                    /// PutCatch.
                    /// </summary>
                    public struct Waypoint
                    {
                        private const string WaypointsPrefix = Prefix + "waypoints/";

                        public const string AfterDate = WaypointsPrefix + "GetAfterDate";
                        public const string SaveWaypoint = WaypointsPrefix + "SaveWaypoint";
                        public const string UpdateWaypoint = WaypointsPrefix + "UpdateWaypoint";
                    }
                }
            }

            /// <summary>
            /// The path already ends in a query key, so GetDataForDatabaseBackup appends only the
            /// escaped file name.
            /// </summary>
            public struct DevTools
            {
                public const string DownloadDatabaseBackup = "/User/DownloadBackup?Name=";
            }
        }

        #endregion

        #region Publics
        /// <summary>
        /// Reads the whole file at pathToFile into memory and uploads it as Base64 inside a JSON
        /// model, which makes the payload about a third larger than the file. File errors are not
        /// caught here and reach the caller. Transport failures come back as a failed result, and
        /// ResponseHelper judges the server's status.
        /// </summary>
        public async Task<ApiServiceResult> UploadUserDatabaseFile(string pathToFile, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Images.UploadUserMediaModel}";

            // Read the file and form the necessary data

            byte[] fileBytes = File.ReadAllBytes(pathToFile);
            // The name joins the user id, a fixed tag and the current UTC tick count, so two
            // uploads by one user get different names.
            var model = new UserMediaUploadModel
            {
                UserId = LoginManager.UserId,
                Filename = LoginManager.UserId + "_local_db_" + DateTime.UtcNow.Ticks.ToString() + ".db3",
                FileBytesEncoded = Convert.ToBase64String(fileBytes)
            };

            // POST

            var result = await PostContent(model, url, cancelToken);
            if (result.Failure) return ApiServiceResult.From(result);

            // The using disposes the response after ResponseHelper has finished reading it.
            using (var response = result.Payload)
            {
                return await ResponseHelper.ProcessResult(response);
            }
         }

        /// <summary>
        /// Returns the body bytes on a 2xx status. On any other status it reads the body as text
        /// and returns it as the failure message with the status, so the server's error text
        /// reaches the caller.
        /// </summary>
        public async Task<ApiServiceResult<byte[]>> DownloadUserMediaFile(string fileName, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Images.DownloadUserMedia}?filename={fileName}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<byte[]>.IsFailure(result);

            using (var response = result.Payload)
            {
                if (response.IsSuccessStatusCode) 
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync();

                    return ApiServiceResult<byte[]>.IsSuccess(data, response.StatusCode);
                }

                string content = await response.Content.ReadAsStringAsync();

                return ApiServiceResult<byte[]>.IsFailure(content, response.StatusCode);
            }                
        }

        /// <summary>
        /// Same bytes-or-error-text flow as DownloadUserMediaFile, against the shared-file path
        /// with the owner's id added to the query.
        /// </summary>
        public async Task<ApiServiceResult<byte[]>> DownloadThirdPartyMediaFile(Guid ownerId, string file, CancellationToken cancelToken = default)
        {                                       
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Images.DownloadSharedUserFile}?filename={file}&ownerId={ownerId}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<byte[]>.IsFailure(result);

            using (var response = result.Payload)
            {
                if (response.IsSuccessStatusCode) {                     
                    byte[] data = await response.Content.ReadAsByteArrayAsync();

                    return ApiServiceResult<byte[]>.IsSuccess(data, response.StatusCode);                
                }

                string content = await response.Content.ReadAsStringAsync();

                return ApiServiceResult<byte[]>.IsFailure(content, response.StatusCode);
            }            
        }

        /// <summary>
        /// Same bytes-or-error-text flow. zaldevanMediaType is sent as its GetDescription text, and
        /// Unknown is sent when the caller gives none.
        /// </summary>
        public async Task<ApiServiceResult<byte[]>> DownloadZaldevanMediaFile(string file, ZaldevanMediaType zaldevanMediaType = ZaldevanMediaType.Unknown, CancellationToken cancelToken = default)
        {                                       
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Images.DownloadZaldevanFile}?filename={file}&zaldevanMediaType={zaldevanMediaType.GetDescription()}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<byte[]>.IsFailure(result);

            using (var response = result.Payload)
            {
                if (response.IsSuccessStatusCode) {                     
                    byte[] data = await response.Content.ReadAsByteArrayAsync();

                    return ApiServiceResult<byte[]>.IsSuccess(data, response.StatusCode);                
                }

                string content = await response.Content.ReadAsStringAsync();

                return ApiServiceResult<byte[]>.IsFailure(content, response.StatusCode);
            }            
        }

        /// <summary>
        /// Downloads a database backup uploaded earlier, by its file name.
        /// </summary>
        public async Task<ApiServiceResult<byte[]>> GetDataForDatabaseBackup(string fileName, CancellationToken cancelToken = default)
        {
            // The name is escaped with Uri.EscapeDataString, so a space becomes %20 and '&'
            // becomes %26. A null name is sent as an empty value after "Name=".
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.DevTools.DownloadDatabaseBackup}{Uri.EscapeDataString(fileName ?? string.Empty)}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<byte[]>.IsFailure(result);

            using (var response = result.Payload)
            {
                if (response.IsSuccessStatusCode)
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync();

                    return ApiServiceResult<byte[]>.IsSuccess(data, response.StatusCode);
                }

                string content = await response.Content.ReadAsStringAsync();

                return ApiServiceResult<byte[]>.IsFailure(content, response.StatusCode);
            }
        }

        /// <summary>
        /// Reads fileName from the user data folder, shrinks the image if either side is over 1024
        /// pixels, and uploads it Base64-encoded under the same name. Unlike
        /// UploadUserDatabaseFile, every exception is caught and returned as a failure with its
        /// message, whether it comes from reading, analysis, resizing or the request.
        /// </summary>
        public async Task<ApiServiceResult> UploadUserMediaFile(string fileName, CancellationToken cancelToken = default)
        {            
            try
            {
                var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Images.UploadUserMediaModel}";

                string appDataDir = FileManager.GetUserDataPath();
                string pathToFile = Path.Combine(appDataDir, fileName);

                // Read the file and form the necessary data

                byte[] fileBytes = File.ReadAllBytes(pathToFile);

                var aResult = await _analyseImage.ExecuteAsync(new AnalyseImageContext
                {
                    Image = fileBytes
                }).ConfigureAwait(false);

                // Scales so the longer side becomes 1024 and the other keeps the aspect ratio,
                // truncated to int. 3000x2000 gives 1024x682 and 1500x2000 gives 768x1024. A
                // square 2048x2048 takes the else branch and gives 1024x1024.
                if (aResult.Width > 1024 || aResult.Height > 1024)
                {
                    var width = 1024;
                    var height = 1024;
                    if (aResult.Width > aResult.Height)
                    {
                        height = (int)(aResult.Height * (1024d / aResult.Width));
                    }
                    else
                    {
                        width = (int)(aResult.Width * (1024d / aResult.Height));
                    }

                    var context = new ResizeImageContext
                    {
                        OriginalImage = fileBytes,
                        Width = width,
                        Height = height
                    };

                    // The resize runs synchronously. Its bytes replace the original, so only the
                    // smaller image is encoded below.
                    var resizeResult = _resizeImage.Execute(context);
                    var resizedBytes = resizeResult.ResizedImage;

                    fileBytes = resizedBytes;
                }

                // Filename is the caller's name unchanged, so the uploaded copy keeps the local
                // file name.
                var model = new UserMediaUploadModel
                {
                    UserId = LoginManager.UserId,
                    Filename = fileName,
                    FileBytesEncoded = Convert.ToBase64String(fileBytes)
                };

                // POST

                var result = await PostContent(model, url, cancelToken);
                if (result.Failure) return ApiServiceResult.From(result);

                using (var response = result.Payload)
                {
                    return await ResponseHelper.ProcessResult(response);
                }
            }
            catch (Exception e)
            {
                return ApiServiceResult.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Exchanges the stored JWT and refresh token for a new pair while holding _jwtLock.
        /// Missing local credentials send the user to login at once. A rejected or empty server
        /// reply also logs the user out when the device is online, while a timeout or being offline
        /// keeps the session. Only a full success saves the new pair through LoginManager.SaveJwt.
        /// </summary>
        public async Task<ApiServiceResult> RefreshJwt(CancellationToken cancelToken = default)
        {
            // LockAsync gets no token here. A caller therefore waits for any refresh in progress
            // even if cancelToken is cancelled meanwhile.
            using (await _jwtLock.LockAsync())
            {
                var userId = LoginManager.UserId;
                if (string.IsNullOrWhiteSpace(userId))
                {
                    SendUserToLogin();
                    return ApiServiceResult.IsFailure("could not load user ID");
                }

                if (LoginManager.LoginToken is null) {

                    SendUserToLogin();
                    return ApiServiceResult.IsFailure("could not load jwt");
                }

                if (LoginManager.RefreshToken is null)
                {
                    SendUserToLogin();
                    return ApiServiceResult.IsFailure("could not load refresh token");
                }

                var refreshModel = new RefreshJwtRequestModel
                {
                    UserId = userId,
                    ExpiredJwt = LoginManager.LoginToken,
                    ValidRefreshToken = LoginManager.RefreshToken
                };

                // Although the refresh path is v3, it is joined to the same ServerUrlApiV1 base as
                // every other call.
                var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Accounts.RefreshJwt}";
                // The raw-response overload is used so the outcome can be examined here before the
                // reply is decoded.
                var apiResult = await PostContent(refreshModel, url, cancelToken);
                if (apiResult.Failure)
                {
                    // Resolved from the IoC container only when the call failed. SendUserToLogin
                    // checks the same flag again before it acts.
                    var tripIsRunning = Mvx.IoCProvider.Resolve<TripService>().TripRunning;

                    // The user is logged out only when a status code came back, the device is
                    // online, the call did not time out, and no trip is running. A network problem
                    // or an active trip keeps the current session.
                    if (apiResult.StatusCode.HasValue && apiResult.StatusCode != HttpStatusCode.RequestTimeout && CrossConnectivity.Current.IsConnected && !tripIsRunning)
                    {
                        //If an obviously invalid token is sent to the server, it will attempt a refresh
                        //of an invalid refresh token. That in turn will cause the server, upon failure,
                        //to prematurely remove the valid refresh token for the user.
                        //Continuing to refresh the invalid jwt is an attempt to coerce the client into
                        //not have that happen.
                        SendUserToLogin();
                    }

                    return ApiServiceResult.From(apiResult);
                }

                using(var response = apiResult.Payload)
                {                    
                    // Decoded with refreshJwtOnUnauthorized set to false, the same setting login
                    // uses, since this call is itself the token renewal.
                    var result = await ResponseHelper<RefreshJwtResultModel>.ProcessResult(response, refreshJwtOnUnauthorized: false);
                    
                    // A decoded failure logs out unless it was a 408 or the device is offline.
                    // This test does not consult the running trip, but SendUserToLogin still does
                    // nothing while a trip runs.
                    if(result.Failure && result.StatusCode != HttpStatusCode.RequestTimeout && CrossConnectivity.Current.IsConnected)
                    {
                        SendUserToLogin();
                        return ApiServiceResult.From(result);
                    }

                    // A success without a body leaves no tokens to save, so it is handled like a
                    // rejection.
                    if (result.Failure is false && result.Payload is null)
                    {
                        SendUserToLogin();
                        return ApiServiceResult.IsFailure("payload was null");
                    }
                    
                    // Reached only for a 408 or while offline. The session is kept, and the caller
                    // gets the failure text.
                    if(result.Failure)
                    {
                        return ApiServiceResult.IsFailure($"unexepcted JWT refresh error {result.FailureMessage}");
                    }

                    // Both tokens are replaced together. CreateRequestMessage reads the new JWT
                    // for every request built after this point.
                    LoginManager.SaveJwt(result.Payload.Jwt, result.Payload.RefreshToken);
                    return ApiServiceResult.IsSuccess(response.StatusCode);
                }
            }
        }

        /// <summary>
        /// Does nothing while a trip is running, so a recording trip is never cut off by a logout.
        /// Otherwise it stops the heartbeat service, clears the login, resets the bottom navigation
        /// tabs and navigates to the initial login screen. The navigation task is not awaited, so
        /// the method returns before navigation finishes.
        /// </summary>
        private void SendUserToLogin()
        {
            var tripService = Mvx.IoCProvider.Resolve<TripService>();

            if (!tripService.TripRunning)
            {
                var heartbeatService = Mvx.IoCProvider.Resolve<HeartbeatService>();
                // The heartbeat is stopped before the stored login is cleared.
                heartbeatService.StopService();

                LoginManager.Logout();
                ViewModels.BottomNavBar.BottomNavBarViewModel.ResetTabs();

                var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                navigationService.Navigate<InitialLoginViewModel>();
            }
        }        

        /// <summary>
        /// Asks for the minimum version on the given platform, adding the platform enum's name to
        /// the path. On success the server's VersionNumber string goes through Version.Parse, which
        /// needs two to four numeric parts: "2.5" and "2.5.1" parse, but "2" throws
        /// FormatException, and nothing here catches it.
        /// </summary>
        public async Task<ApiServiceResult<Version>> GetMinimumVersion(Platform platform, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.AppVersion.Endpoint}/{platform.ToString()}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<Version>.IsFailure(result);

            using(var response = result.Payload)
            { 
                var processedResult = await ResponseHelper<AppVersionModel>.ProcessResult(response);
                if(processedResult.Success)
                {
                    var version = Version.Parse(processedResult.Payload.VersionNumber);
                    return ApiServiceResult<Version>.IsSuccess(version, response.StatusCode);
                }
                return ApiServiceResult<Version>.IsFailure(processedResult.FailureMessage, processedResult.StatusCode);
            }
        }

        /// <summary>
        /// Returns only the SiteUrl of the decoded model. A successful result always reports OK,
        /// whatever 2xx status actually came back.
        /// </summary>
        public async Task<ApiServiceResult<string>> GetWhatsNewUrl(string version, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.AppVersion.WhatsNew}/{version}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<string>.IsFailure(result);

            using(var response = result.Payload)
            {
                var processedResult = await ResponseHelper<WhatsNewModel>.ProcessResult(response);
                if (processedResult.Success)
                {
                    return ApiServiceResult<string>.IsSuccess(processedResult.Payload.SiteUrl, HttpStatusCode.OK);
                }
                return ApiServiceResult<string>.IsFailure(processedResult.FailureMessage, processedResult.StatusCode);
            }
        }

        /// <summary>
        /// Sends email and password together with the platform and app version under
        /// BlockingTimeout. The refreshJwtOnUnauthorized flag is false because no session exists
        /// yet to renew.
        /// </summary>
        public async Task<ApiServiceResult<UserModelAfterLoginV3>> UserLogin(LoginModel loginModel, CancellationToken cancelToken = default)
        {  
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Accounts.Login}";
            var loginRequestModel = new LoginRequestModelV2
            {
                Email = loginModel.Email,
                Password = loginModel.Password,
                Platform = Platform,
                AppVersion = _deviceSpecific.Version.ToString()
            };
            return await PostContent<UserModelAfterLoginV3>(loginRequestModel, url, cancelToken, BlockingTimeout, refreshJwtOnUnauthorized: false);
        }

        /// <summary>
        /// Posts the sign-in model unchanged under BlockingTimeout and decodes the reply as the
        /// same v3 login result that password login returns.
        /// </summary>
        public async Task<ApiServiceResult<UserModelAfterLoginV3>> SignInWithApple(SiwaModel siwaModel, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Accounts.ExternalLoginApple}";

            var result = await PostContent(siwaModel, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult<UserModelAfterLoginV3>.IsFailure(result);

            return await ResponseHelper<UserModelAfterLoginV3>.ProcessResult(result.Payload);            
        } 

        /// <summary>
        /// Builds a Facebook model when externalLoginModel.Facebook is set, and otherwise a Google
        /// model from externalLoginModel.Google, so one of the two must be non-null; with both null
        /// the Google transform throws NullReferenceException. Only 200, 201 and 202 count as
        /// success and are deserialized here. A 408 returns TimedOut, and any other status is
        /// logged with its body before Error is returned.
        /// </summary>
        public async Task<ApiServiceResult<UserModelAfterLoginV3>> UserExternalLogin(ExternalLoginModel externalLoginModel, CancellationToken cancelToken = default)
        {
            FacebookLoginModelV2 facebookLoginModel = null;
            GoogleLoginModelV2 googleLoginModel = null;

            if (externalLoginModel.Facebook != null)
            {
                facebookLoginModel = TransformObjectToModel(externalLoginModel.Facebook);
            }
            else
            {
                googleLoginModel = TransformObjectToModel(externalLoginModel.Google);
            }

            // Derived from which model was built rather than from the input. The Google model is
            // null exactly when the Facebook branch ran.
            var usingFacebook = googleLoginModel == null;

            var url = $"{_appConfig.ServerUrlApiV1}{(usingFacebook ? Urls.Api.V3.Accounts.ExternalLoginFacebook : Urls.Api.V3.Accounts.ExternalLoginGoogle)}";

            // The analytics properties start with the provider flag, and the chosen provider's
            // identifying field is added below.
            var props = new Dictionary<string, string>
            {
                {"IsFacebook", usingFacebook.ToString()}
            };

            object payload;
            if (usingFacebook)
            {
                payload = facebookLoginModel;
                props["Email"] = facebookLoginModel?.Email;
            }
            else
            {
                payload = googleLoginModel;
                props["GoogleId"] = googleLoginModel?.GoogleId;
            }

            LoggingService.LogEvent("API-UserExternalLogin", null, props, false);

            var result = await PostContent(payload, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult<UserModelAfterLoginV3>.IsFailure(result);

            using (var response = result.Payload)
            {
                // Other 2xx codes, such as 204, fall through to the error branch below.
                var wasSuccessful = response.StatusCode == HttpStatusCode.OK ||
                                    response.StatusCode == HttpStatusCode.Created ||
                                    response.StatusCode == HttpStatusCode.Accepted;

                if (wasSuccessful)
                {
                    var content = await response.Content.ReadAsStringAsync();

                    try
                    {
                        UserModelAfterLoginV3 afterLogin = JsonConvert.DeserializeObject<UserModelAfterLoginV3>(content);

                        return ApiServiceResult<UserModelAfterLoginV3>.IsSuccess(afterLogin, response.StatusCode);
                    }
                    catch (Exception ex)
                    {
                        // A malformed body keeps the HTTP status but carries the deserialization
                        // exception's message.
                        return ApiServiceResult<UserModelAfterLoginV3>.IsFailure(ex.Message, response.StatusCode);
                    }
                }
                else if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    // A 408 from the server returns the TimedOut marker without reading or logging
                    // the body.
                    return ApiServiceResult<UserModelAfterLoginV3>.IsFailure(EnumServerResult.TimedOut.ToString(), response.StatusCode);
                }

                // The raw error body is added to the logged properties together with the status.
                // Only the generic Error marker is returned to the caller.
                var errorContent = await response.Content.ReadAsStringAsync();

                props["Error"] = EnumServerResult.Error.ToString();
                props["StatusCode"] = response.StatusCode.ToString();
                props["ErrorContent"] = errorContent;

                LoggingService.LogEvent("API-UserExternalLogin-Failed", null, props, false);

                return ApiServiceResult<UserModelAfterLoginV3>.IsFailure(EnumServerResult.Error.ToString(), response.StatusCode);
            }
        }

        /// <summary>
        /// Copies the profile fields and picture, so Picture and Picture.Data must be non-null.
        /// Height and Width are cast to int, dropping any fraction. Platform and app version are
        /// added as in the other login models.
        /// </summary>
        private FacebookLoginModelV2 TransformObjectToModel(FacebookUserObject facebookUserObject)
        {
            var payload = new FacebookLoginModelV2();
            payload.Email = facebookUserObject.email;
            payload.FirstName = facebookUserObject.first_name;
            payload.LastName = facebookUserObject.last_name;
            payload.UserId = facebookUserObject.id;
            payload.Picture = new FacebookLoginModel.FacebookPicture
            {
                Data = new FacebookLoginModel.FacebookPicture.FacebookPictureData
                {
                    Height = (int)facebookUserObject.Picture.Data.Height,
                    IsSilhouette = facebookUserObject.Picture.Data.is_silhouette,
                    Url = facebookUserObject.Picture.Data.Url,
                    Width = (int)facebookUserObject.Picture.Data.Width
                }
            };

            payload.Platform = Platform;
            payload.AppVersion = _deviceSpecific.Version.ToString();

            return payload;
        }

        /// <summary>
        /// Builds the token object with only ExpiresIn set: one day in milliseconds, 86,400,000,
        /// which fits in an int. The profile object repeats the Google id and copies the name
        /// parts, email and picture URL.
        /// </summary>
        private GoogleLoginModelV2 TransformObjectToModel(GoogleUserObject googleUserObject)
        {
            var payload = new GoogleLoginModelV2();
            payload.GoogleId = googleUserObject.id;
            payload.TokenObj = new GoogleTokenObject
            {
                ExpiresIn = (int)TimeSpan.FromDays(1).TotalMilliseconds,
            };
            payload.Platform = Platform;
            payload.AppVersion = _deviceSpecific.Version.ToString();

            var profile = new GoogleProfileObject
            {
                Email = googleUserObject.email,
                FamilyName = googleUserObject.family_name,
                GivenName = googleUserObject.given_name,
                GoogleId = googleUserObject.id,
                ImageUrl = googleUserObject.picture,
                Name = googleUserObject.name
            };

            payload.ProfileObj = profile;

            return payload;
        }

        /// <summary>
        /// The overload is picked by model type. The Apple model goes to the apple subscriptions
        /// path under BlockingTimeout, and only success or failure comes back.
        /// </summary>
        public async Task<ApiServiceResult> VerifyPurchase(AppleSubscriptionPurchaseModel model, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Subscriptions.VerifySubscriptionPurchaseApple}";

            var result = await PostContent(model, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult.From(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper.ProcessResult(response);
            }                
        }

        /// <summary>
        /// Same flow as the Apple overload, against the google subscriptions path.
        /// </summary>
        public async Task<ApiServiceResult> VerifyPurchase(GoogleSubscriptionPurchaseModel model, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Subscriptions.VerifySubscriptionPurchaseGoogle}";

            var result = await PostContent(model, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult.From(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper.ProcessResult(response);
            }
        }

        /// <summary>
        /// GETs the bare subscriptions prefix and decodes the reply into a list of subscription
        /// models.
        /// </summary>
        public async Task<ApiServiceResult<List<UserSubscriptionModel>>> GetSubscriptions(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Subscriptions.SubscriptionsPrefix}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<List<UserSubscriptionModel>>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<List<UserSubscriptionModel>>.ProcessResult(response);
            }
        }

        /// <summary>
        /// Maps the caller's model onto the v2 create model, adding the platform, and returns the
        /// PostContent task directly. The password travels in the JSON body under BlockingTimeout.
        /// </summary>
        public Task<ApiServiceResult<RegisterModelResult>> UserRegister(UserModelForCreate registerModel, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Accounts.CreateLoginZaldevan}";
                  
            var payload = new UserModelForCreateV2
            {
                UserHandle = registerModel.UserHandle,
                Email = registerModel.Email,
                Password = registerModel.Password,
                FirstName = registerModel.FirstName,
                LastName = registerModel.LastName,
                Platform = Platform
            };

            return PostContent<RegisterModelResult>(payload, url, cancelToken, BlockingTimeout);
        }

        /// <summary>
        /// Maps the device platform onto the API enum. Android stays Android, and every other
        /// value, not only iOS, is reported as IOS.
        /// </summary>
        private Platforms Platform => _deviceSpecific.Platform == DevicePlatform.Android ? Platforms.Android : Platforms.IOS; 

        /// <summary>
        /// PUTs to the users path with the user id appended right after its trailing slash. Only
        /// profile fields are sent, and the reply is decoded as the updated UserModel.
        /// </summary>
        public async Task<ApiServiceResult<UserModel>> UpdateUserProfileData(ClientProfileUpdateModel model, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Users.UpdateUser}{model.UserID}";
                    
            var modelForUpdate = new UserModel
            {
                Id = model.UserID,
                UserHandle = model.UserHandle,
                FirstName = model.FirstName,
                LastName = model.LastName,
                ProfilePhoto = model.ProfilePicture,
                Email = model.Email,
                BackgroundPhoto = model.BackgroundPhoto
            };

            var result = await PutContent(modelForUpdate, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult<UserModel>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<UserModel>.ProcessResult(response);
            }            
        }

        /// <summary>
        /// Identical to UpdateUserProfileData except that Password is included, so the same PUT to
        /// the same URL also changes the password.
        /// </summary>
        public async Task<ApiServiceResult<UserModel>> UpdateUserPassword(ClientProfileUpdateModel model, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Users.UpdateUser}{model.UserID}";

            var modelForUpdate = new UserModel
            {
                Id = model.UserID,
                UserHandle = model.UserHandle,
                Password = model.Password,
                Email = model.Email,
                FirstName = model.FirstName,
                LastName = model.LastName,
                ProfilePhoto = model.ProfilePicture,
                BackgroundPhoto = model.BackgroundPhoto
        };

            var result = await PutContent(modelForUpdate, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult<UserModel>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<UserModel>.ProcessResult(response);
            }
        }

        /// <summary>
        /// Search for Sites that match the location specified by the latitude and longitude coordinates.
        /// </summary>
        /// <param name="latitude">Latitude coordinates</param>
        /// <param name="longitude">Longitude coordinates</param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public async Task<ApiServiceResult<ClientWaterDataSearchModelResult>> USGSSiteSearch(string latitude, string longitude, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Gis.UsgsSites}";

            // latitude and longitude are sent exactly as the caller formatted them;
            // GetKeyValuePairs only URL-encodes them.
            var queryParams = new Dictionary<string, string>
            {
                { "latitude", latitude },
                { "longitude", longitude },
            };

            var result = await GetContent(queryParams, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult<ClientWaterDataSearchModelResult>.IsFailure(result);

            using (var response = result.Payload)
            {
                // The reply is decoded by hand into a list and wrapped in
                // ClientWaterDataSearchModelResult. A 408 returns the TimedOut marker and any
                // other non-2xx the Error marker, each with its status.
                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        var content = await response.Content.ReadAsStringAsync();

                        return ApiServiceResult<ClientWaterDataSearchModelResult>.IsSuccess(new ClientWaterDataSearchModelResult(JsonConvert.DeserializeObject<List<ClientWaterDataSearchModel>>(content)), response.StatusCode);
                    }
                    catch (Exception ex)
                    {
                        // A deserialization error returns its message without a status code.
                        return ApiServiceResult<ClientWaterDataSearchModelResult>.IsFailure(ex.Message);
                    }
                }
                else if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    return ApiServiceResult<ClientWaterDataSearchModelResult>.IsFailure(EnumServerResult.TimedOut.ToString(), response.StatusCode);
                }

                return ApiServiceResult<ClientWaterDataSearchModelResult>.IsFailure(EnumServerResult.Error.ToString(), response.StatusCode);
            }
        }

        /// <summary>
        /// Returns true when the device is offline. When online, it calls
        /// DataManager.RefreshTokenIfNeeded before returning false, so the check has a side effect.
        /// </summary>
        private bool HasNoNetworkConnectivity(){
            if(!CrossConnectivity.Current.IsConnected) return true;
            
            DataManager.RefreshTokenIfNeeded();
            return false;
        }

        /// <summary>
        /// Lists the names of the user's stored media files as a string array.
        /// </summary>
        public async Task<ApiServiceResult<string[]>> GetAllUserMediaFiles(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Images.GetUserMedia}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<string[]>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<string[]>.ProcessResult(response);
            }
            
        }

        /// <summary>
        /// Updates with PATCH when the trip already has a server id and creates it with POST
        /// otherwise. The create model also carries device details, such as platform, OS version,
        /// carrier, app version and model, that the update never sends. Dates are parsed with the
        /// invariant culture, so a malformed TripStartDto or TripEndDto throws FormatException
        /// before any task exists. A participant whose UserId is not a Guid also throws.
        /// </summary>
        public Task<ApiServiceResult<TripModel>> SaveTrip(Trip trip, IEnumerable<TripParticipant> participants, CancellationToken cancelToken = default)
        {
            if (trip.ServerId.HasValue)
            {
                // TripEnd decides whether an end time exists, but the value sent is parsed from
                // TripEndDto, so the two fields have to agree.
                var updateTrip = new TripModel
                {
                    TripId = trip.ServerId.Value,
                    LocationName = trip.Name,
                    PhotoPath = trip.PhotoFileName,
                    TripStart = DateTimeOffset.Parse(trip.TripStartDto, CultureInfo.InvariantCulture),
                    TripEnd = trip.TripEnd == null ? (DateTimeOffset?)null : DateTimeOffset.Parse(trip.TripEndDto, CultureInfo.InvariantCulture),
                    ActiveTime = trip.ActiveTime,
                    Distance = trip.Distance == null ? (float?)null : (float?)trip.Distance,
                    Notes = trip.Notes,
                    Permissions = trip.Permissions,
                    Participants = participants.SafeToArray().Select(p => new Guid(p.UserId)).ToArray(),
                    LastUpdated = trip.LastUpdated.ToDtoWithOffsetFromDto(trip.LastUpdatedDto),
                    WaterSourceName = trip.WaterSourceName,
                    Latitude = trip.Latitude,
                    Longitude = trip.Longitude,
                    HasStuckChildren = trip.HasStuckItems,
                    IsFullySynced = trip.IsFullySynced,
                    TripMode = (TripMode?)trip.TripMode,
                    CustomBodyOfWater = trip.CustomBodyOfWater,
                    BodyOfWaterId = (long?)trip.BodyOfWaterId
                };

                // Deleted is set only when DeletedDto parses. An empty or unparseable string
                // leaves it unset, so no deletion is sent that could not be read.
                if (!string.IsNullOrWhiteSpace(trip.DeletedDto) && DateTimeOffset.TryParse(trip.DeletedDto,
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out var deletedDto))
                {
                    updateTrip.Deleted = deletedDto;
                }

                // PatchTrip sends only the fields it lists. Values set above but missing from that
                // list, such as TripStart and Participants, are not sent on update.
                return PatchTrip(updateTrip, cancelToken);
            }
            else
            {
                // Used when the trip has no server id yet. A null CreatedByZaldevanVision is sent
                // as false.
                var createTrip = new TripModelForCreate
                {
                    LocationName = trip.Name,
                    PhotoPath = trip.PhotoFileName,
                    TripStart = DateTimeOffset.Parse(trip.TripStartDto, CultureInfo.InvariantCulture),
                    TripEnd = trip.TripEnd == null ? (DateTimeOffset?)null : DateTimeOffset.Parse(trip.TripEndDto, CultureInfo.InvariantCulture),
                    ActiveTime = trip.ActiveTime,
                    Distance = trip.Distance == null ? (float?)null : (float?)trip.Distance,
                    Notes = trip.Notes,
                    Permissions = trip.Permissions,
                    Participants = participants.SafeToArray().Select(p => new Guid(p.UserId)).ToArray(),
                    LastUpdated = trip.LastUpdated.ToDtoWithOffsetFromDto(trip.LastUpdatedDto),
                    WaterSourceName = trip.WaterSourceName,
                    Latitude = trip.Latitude,
                    Longitude = trip.Longitude,
                    Platform = trip.Platform,
                    OSVersion = trip.OSVersion,
                    Carrier = trip.Carrier,
                    AppVersion = trip.AppVersion,
                    DeviceModel = trip.DeviceModel,
                    HasStuckChildren = trip.HasStuckItems,
                    IsFullySynced = trip.IsFullySynced,
                    LocationAlwaysAllowed = trip.LocationAlwaysAllowed,
                    CreatedByZaldevanVision = trip.CreatedByZaldevanVision ?? false,
                    TripMode = (TripMode?)trip.TripMode,
                    Permalink = trip.PermaLinkId,
                    CustomBodyOfWater = trip.CustomBodyOfWater,
                    BodyOfWaterId = (long?)trip.BodyOfWaterId
                };

                // The TripModel the server returns carries the new TripId. Once a caller stores it
                // as ServerId, later saves take the PATCH branch.
                return PostTrip(createTrip, cancelToken);
            }
        }

        /// <summary>
        /// POSTs the JSON literal null as the body and decodes an array of ints.
        /// </summary>
        public Task<ApiServiceResult<int[]>> GetTopPerformingGear(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetTopPerformingLures}";
            return PostContent<int[]>(null, url, cancelToken);
        }

        /// <summary>
        /// Delta sync helper: POSTs a RequestAfterDate holding the last sync time and decodes an
        /// array of T under DefaultTimeout.
        /// </summary>
        private Task<ApiServiceResult<T[]>> GetNewOrUpdatedEntities<T>(string url, DateTimeOffset lastSync, CancellationToken cancelToken) =>
            PostContent<T[]>(new RequestAfterDate { AfterDate = lastSync }, url, cancelToken);

        /// <summary>
        /// Paged variant: adds Skip and Take to the same request body and allows five minutes
        /// instead of one.
        /// </summary>
        private Task<ApiServiceResult<T[]>> GetNewOrUpdatedEntities<T>(string url, DateTimeOffset lastSync, int skip, int take, CancellationToken cancelToken) =>
            PostContent<T[]>(new RequestAfterDate { AfterDate = lastSync, Skip = skip, Take = take }, url, cancelToken, TimeSpan.FromMinutes(5));

        
        /// <summary>
        /// Older delta sync over GET. The last sync time goes in a "then" query parameter in
        /// round-trip "o" format, which keeps fractions of a second and the offset, and
        /// ResponseHelper decodes the array.
        /// </summary>
        private async Task<ApiServiceResult<T[]>> LegacyGetNewOrUpdatedEntities<T>(string url, DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            var request = new Dictionary<string, string>
            {
                { "then", lastSync.ToString("o")}
            };
            var result = await GetContent(request, url, cancelToken);
            if (result.Failure) return ApiServiceResult<T[]>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<T[]>.ProcessResult(response);
            }
        }

        /// <summary>
        /// Each gear catalog getter from here on differs only in its path and element type. All of
        /// them share GetNewOrUpdatedEntities and its one-minute default.
        /// </summary>
        public Task<ApiServiceResult<BrandModel[]>> GetNewOrUpdatedBrands(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetBrandsAfterDate}";
            return GetNewOrUpdatedEntities<BrandModel>(url, lastSync, cancelToken);
        }

        public Task<ApiServiceResult<ColorModel[]>> GetNewOrUpdatedColors(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetColorsAfterDate}";
            return GetNewOrUpdatedEntities<ColorModel>(url, lastSync, cancelToken);
        }

        public Task<ApiServiceResult<GearFamilyModel[]>> GetNewOrUpdatedGearFamilies(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetGearFamiliesAfterDate}";
            return GetNewOrUpdatedEntities<GearFamilyModel>(url, lastSync, cancelToken);
        }

        public Task<ApiServiceResult<GearItemModel[]>> GetNewOrUpdatedGearItems(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetGearItemsAfterDate}";
            return GetNewOrUpdatedEntities<GearItemModel>(url, lastSync, cancelToken);
        }

        public Task<ApiServiceResult<GearTypeModel[]>> GetNewOrUpdatedGearTypes(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetGearTypesAfterDate}";
            return GetNewOrUpdatedEntities<GearTypeModel>(url, lastSync, cancelToken);
        }

        public Task<ApiServiceResult<GearCategoryModel[]>> GetNewOrUpdatedGearCategories(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetGearCategoriesAfterDate}";
            return GetNewOrUpdatedEntities<GearCategoryModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// User rigs use the same POST delta helper with a path from the nested UserGear struct.
        /// </summary>
        public Task<ApiServiceResult<UserRigModel[]>> GetNewOrUpdatedUserRigs(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.UserGear.GetUserRigAfterDate}";
            return GetNewOrUpdatedEntities<UserRigModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// Public so a ready-made create model can be sent directly; SaveTrip's create branch also
        /// ends here.
        /// </summary>
        public async Task<ApiServiceResult<TripModel>> PostTrip(TripModelForCreate trip, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Trips.Endpoint}";

            return await PostContent<TripModel>(trip, url, cancelToken);
        }

        /// <summary>
        /// Posts the recovery model under BlockingTimeout and reports only success or failure.
        /// </summary>
        public async Task<ApiServiceResult> ForgotPassword(RecoverPasswordModel forgotPassword, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Accounts.RecoverPassword}";

            var result = await PostContent(forgotPassword, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult.From(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper.ProcessResult(response);
            }
        }

        /// <summary>
        /// Creates a share for a waypoint and returns the permalink id as text.
        /// </summary>
        public async Task<ApiServiceResult<string>> GetGloballyPublicPermalinkForWaypoint(long waypointServerId, CancellationToken cancelToken = default)
        {
            var result = await CreatePermalinkForEntity(new PermalinkModelForCreate
            {
                SharedEntityId = waypointServerId,
                SharedPageType = _waypointSharedPageTypeModel
            }, cancelToken).ConfigureAwait(false);

            if (result.Failure) return ApiServiceResult<string>.IsFailure(result);
            // StatusCode.Value needs a status on every success. CreatePermalinkForEntity's success
            // path always passes the response status.
            return ApiServiceResult<string>.IsSuccess(result.Payload.Id.ToString(), result.StatusCode.Value);
        }

        /// <summary>
        /// Same as the waypoint method, using the catch page type.
        /// </summary>
        public async Task<ApiServiceResult<string>> GetGloballyPublicPermalinkForCatch(long catchServerId, CancellationToken cancelToken = default)
        {
            var result = await CreatePermalinkForEntity(new PermalinkModelForCreate
            {
                SharedEntityId = catchServerId,
                SharedPageType = _catchSharedPageTypeModel
            }, cancelToken).ConfigureAwait(false);

            if (result.Failure) return ApiServiceResult<string>.IsFailure(result);
            return ApiServiceResult<string>.IsSuccess(result.Payload.Id.ToString(), result.StatusCode.Value);
        }

        /// <summary>
        /// Returns the whole TripShareModel instead of just an id, through the trip-specific create
        /// helper.
        /// </summary>
        public async Task<ApiServiceResult<TripShareModel>> GetGloballyPublicPermalinkForTrip(long tripServerId, CancellationToken cancelToken = default)
        {
            var result = await CreatePermalinkForTrip(tripServerId, cancelToken).ConfigureAwait(false);
            if (result.Failure) return ApiServiceResult<TripShareModel>.IsFailure(result);
            return ApiServiceResult<TripShareModel>.IsSuccess(result.Payload, result.StatusCode.Value);
        }

        /// <summary>
        /// Maps each gear type to its share page type. Any other value throws ArgumentException
        /// before a task is returned, so the caller sees the exception itself instead of a failed
        /// result.
        /// </summary>
        public Task<ApiServiceResult<PermalinkModel>> GetUrlForUserGear(GearType gearType, long userGearServerId, CancellationToken cancelToken = default)
        {
            var sharedPageType = gearType switch
            {
                GearType.Vessel => SharedPageTypeEnum.UserVessel,
                GearType.Lure => SharedPageTypeEnum.UserLure,
                GearType.Reel => SharedPageTypeEnum.UserReel,
                GearType.Rod => SharedPageTypeEnum.UserRod,
                GearType.Bait => SharedPageTypeEnum.UserBait,
                GearType.Line => SharedPageTypeEnum.UserLine,
                GearType.Rig => SharedPageTypeEnum.UserRig,
                GearType.Fly => SharedPageTypeEnum.UserFly,
                _ => throw new ArgumentException($@"Invalid gear type {gearType}", nameof(gearType))
            };

            var sharedPageTypeModel = SharedPageTypeModel.FromEnum(sharedPageType);
            var model = new PermalinkModelForCreate
            {
                SharedEntityId = userGearServerId,
                SharedPageType = sharedPageTypeModel
            };

            return CreatePermalinkForEntity(model, cancelToken);
        }

        /// <summary>
        /// An id of zero or below means the entity has no server copy yet, so the method fails at
        /// once without a request. Otherwise it posts to the shares endpoint under BlockingTimeout
        /// and decodes a PermalinkModel by hand. A 2xx reply is deserialized, a 408 gives TimedOut,
        /// and any other status gives Error.
        /// </summary>
        private async Task<ApiServiceResult<PermalinkModel>> CreatePermalinkForEntity(PermalinkModelForCreate model, CancellationToken cancelToken)
        {
            if (model.SharedEntityId <= 0)
            {
                return ApiServiceResult<PermalinkModel>.IsFailure("This entity has not been synced with the server. Please try again later");
            }

            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Shares.Endpoint}";

            var result = await PostContent(model, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult<PermalinkModel>.IsFailure(result);

            using (var response = result.Payload)
            {
                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        var content = await response.Content.ReadAsStringAsync();

                        return ApiServiceResult<PermalinkModel>.IsSuccess(JsonConvert.DeserializeObject<PermalinkModel>(content), response.StatusCode);
                    }
                    catch (Exception ex)
                    {
                        return ApiServiceResult<PermalinkModel>.IsFailure(ex.Message);
                    }
                }
                else if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    return ApiServiceResult<PermalinkModel>.IsFailure(EnumServerResult.TimedOut.ToString(), response.StatusCode);
                }

                return ApiServiceResult<PermalinkModel>.IsFailure(EnumServerResult.Error.ToString(), response.StatusCode);
            }
        }

        /// <summary>
        /// Same rule and flow as CreatePermalinkForEntity, but the page type is fixed to trip and
        /// the reply is decoded as TripShareModel.
        /// </summary>
        private async Task<ApiServiceResult<TripShareModel>> CreatePermalinkForTrip(long tripServerId, CancellationToken cancelToken)
        {
            if (tripServerId <= 0)
            {
                return ApiServiceResult<TripShareModel>.IsFailure("This entity has not been synced with the server. Please try again later");
            }

            var model = new PermalinkModelForCreate
            {
                SharedEntityId = tripServerId,
                SharedPageType = _tripSharedPageTypeModel
            };

            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Shares.Endpoint}";

            var result = await PostContent(model, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult<TripShareModel>.IsFailure(result);

            using (var response = result.Payload)
            {
                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        var content = await response.Content.ReadAsStringAsync();

                        return ApiServiceResult<TripShareModel>.IsSuccess(JsonConvert.DeserializeObject<TripShareModel>(content), response.StatusCode);
                    }
                    catch (Exception ex)
                    {
                        return ApiServiceResult<TripShareModel>.IsFailure(ex.Message);
                    }
                }
                else if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    return ApiServiceResult<TripShareModel>.IsFailure(EnumServerResult.TimedOut.ToString(), response.StatusCode);
                }

                return ApiServiceResult<TripShareModel>.IsFailure(EnumServerResult.Error.ToString(), response.StatusCode);
            }
        }

        /// <summary>
        /// Catches and plain waypoints come from one legacy GET. Each element is decoded as
        /// CatchModelV3, so catch fields are kept. Because CatchModelV3 converts implicitly to
        /// WaypointModel, the array is returned as WaypointModel[] through array covariance, and
        /// callers can test each element's runtime type.
        /// </summary>
        public async Task<ApiServiceResult<WaypointModel[]>> GetNewOrUpdatedWaypoints(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Waypoint.AfterDate}";
            var apiResult = await LegacyGetNewOrUpdatedEntities<CatchModelV3>(url, lastSync, cancelToken);
            if (apiResult.Failure) return ApiServiceResult<WaypointModel[]>.IsFailure(apiResult.FailureMessage, apiResult.StatusCode);

            WaypointModel[] waypoints = apiResult.Payload;
            return ApiServiceResult<WaypointModel[]>.IsSuccess(waypoints, apiResult.StatusCode.Value);
        }

        /// <summary>
        /// Weather conditions are synced in pages through the five-minute paged helper.
        /// </summary>
        public async Task<ApiServiceResult<WeatherConditionModel[]>> GetNewOrUpdatedWeather(DateTimeOffset lastSync, int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Weather.AfterDate}";
            return await GetNewOrUpdatedEntities<WeatherConditionModel>(url, lastSync, skip, take, cancelToken);
        }

        /// <summary>
        /// Packs and trips still use the legacy GET form with the "then" parameter.
        /// </summary>
        public Task<ApiServiceResult<PackModel[]>> GetNewOrUpdatedPacks(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Packs.AfterDate}";

            return LegacyGetNewOrUpdatedEntities<PackModel>(url, lastSync, cancelToken);
        }

        public Task<ApiServiceResult<TripModel[]>> GetNewOrUpdatedTrips(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Trips.AfterDate}";

            return LegacyGetNewOrUpdatedEntities<TripModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// Species and subspecies sync through the POST delta helper with the one-minute default.
        /// </summary>
        public async Task<ApiServiceResult<SpeciesModel[]>> GetNewOrUpdatedSpecies(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Species.AfterDate}";
            return await GetNewOrUpdatedEntities<SpeciesModel>(url, lastSync, cancelToken);
        }

        public async Task<ApiServiceResult<SubSpeciesModel[]>> GetNewOrUpdatedSubSpecies(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.SubSpecies.AfterDate}";
            return await GetNewOrUpdatedEntities<SubSpeciesModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// Three queries share the trip path resource. This one returns all changes after the date,
        /// and the two below page through active and completed trips separately.
        /// </summary>
        public Task<ApiServiceResult<TripPathModel[]>> GetNewOrUpdatedTripPaths(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.TripPathPoints.AfterDate}";

            return GetNewOrUpdatedEntities<TripPathModel>(url, lastSync, cancelToken);
        }

        public Task<ApiServiceResult<TripPathModel[]>> GetNewOrUpdatedTripPathsActiveTrips(DateTimeOffset lastSync, int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.TripPathPoints.AfterDateActiveTrip}";

            return GetNewOrUpdatedEntities<TripPathModel>(url, lastSync, skip, take, cancelToken);
        }

        public Task<ApiServiceResult<TripPathModel[]>> GetNewOrUpdatedTripPathsCompletedTrips(DateTimeOffset lastSync, int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.TripPathPoints.AfterDateCompletedTrip}";

            return GetNewOrUpdatedEntities<TripPathModel>(url, lastSync, skip, take, cancelToken);
        }

        /// <summary>
        /// Sends the bump as a body-less POST, with the item id and the device's local time in the
        /// query. The "o" timestamp is URL-encoded because the '+' of a positive offset would
        /// otherwise be read as a space.
        /// </summary>
        public async Task<ApiServiceResult<FeedItemModel>> BumpFeedItem(long feedItemId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Feed.BumpFeedItem}?FeedItemId={feedItemId}&timestamp={WebUtility.UrlEncode(DateTimeOffset.Now.ToString("o"))}";

            return await PostContent<FeedItemModel>(url, cancelToken);
        }

        /// <summary>
        /// The comment text travels in the JSON body together with the local time and its offset.
        /// </summary>
        public async Task<ApiServiceResult<FeedItemModel>> CommentOnFeedItem(long feedItemId, string text, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Feed.CommentOnFeedItem}";
            var obj = new PostCommentModel
            {
                FeedItemId = feedItemId,
                Text = text,
                Timestamp = DateTimeOffset.Now
            };

            return await PostContent<FeedItemModel>(obj, url, cancelToken);
        }

        /// <summary>
        /// level is sent as its numeric value. Without a startTime only the level is sent and skip
        /// and take are dropped, so paging applies only once a start time is given.
        /// </summary>
        public async Task<ApiServiceResult<FeedItemModel[]>> GetFeedItems(Permissions level, DateTimeOffset? startTime, int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Feed.GetFeedItems}?level={(int)level}";

            if (startTime != null)
                url += $"&startTime={WebUtility.UrlEncode(startTime.Value.ToString("o"))}&skip={skip}&take={take}";

            return await GetContent<FeedItemModel[]>(url, cancelToken);
        }

        /// <summary>
        /// Fetches a single feed item, with its id in the query.
        /// </summary>
        public async Task<ApiServiceResult<FeedItemModel>> GetFeedItem(long feedItemId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Feed.GetFeedItem}?feedItemId={feedItemId}";

            return await GetContent<FeedItemModel>(url, cancelToken);
        }

        public async Task<ApiServiceResult<string[]>> GetFeedItemPhotos(long feedItemId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Feed.GetFeedItemPhotos}?feedItemId={feedItemId}";

            return await GetContent<string[]>(url, cancelToken);
        }

        /// <summary>
        /// Bumpers are read from the profile resource, keyed by feed item id.
        /// </summary>
        public async Task<ApiServiceResult<ProfileModel[]>> GetBumpers(long feedItemId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.GetBumpers}?feedItemId={feedItemId}";

            return await GetContent<ProfileModel[]>(url, cancelToken);
        }

        /// <summary>
        /// Returns the profile namespace's ChallengeParticipationModel, a different type from the
        /// tournaments one that GetFriendsLeaderboard returns.
        /// </summary>
        public async Task<ApiServiceResult<JalvoTro.Web.Api.Models.Profile.ChallengeParticipationModel[]>> GetChallenges(Guid userId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.GetChallenges}/{userId}";

            return await GetContent<JalvoTro.Web.Api.Models.Profile.ChallengeParticipationModel[]>(url, cancelToken);
        }

        /// <summary>
        /// The user id fills the path placeholder, so the query starts with "?" when a startTime is
        /// given. Without one, skip and take are not sent.
        /// </summary>
        public async Task<ApiServiceResult<FeedItemModel[]>> GetProfileFeedItems(Guid userId, DateTimeOffset? startTime, int skip, int take, CancellationToken cancelToken = default)
        {
            var url = _appConfig.ServerUrlApiV1 + string.Format(Urls.Api.V1.Feed.GetProfileFeedItems, userId);

            if (startTime != null)
                url += $"?startTime={WebUtility.UrlEncode(startTime.Value.ToString("o"))}&skip={skip}&take={take}";

            return await GetContent<FeedItemModel[]>(url, cancelToken);
        }

        /// <summary>
        /// Fetches every trip for the user in one GET and decodes it by hand. A 2xx reply gives the
        /// list, a 408 gives TimedOut, other statuses give Error, and bad JSON gives its message
        /// without a status.
        /// </summary>
        public async Task<ApiServiceResult<List<TripModel>>> GetTrips(CancellationToken cancelToken = default) 
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Trips.Endpoint}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<List<TripModel>>.IsFailure(result);

            using (var response = result.Payload)
            {
                if (response.IsSuccessStatusCode) 
                {
                    try
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        var tripModels = JsonConvert.DeserializeObject<List<TripModel>>(content);
                        return ApiServiceResult<List<TripModel>>.IsSuccess(tripModels, response.StatusCode);
                    }
                    catch (Exception ex)
                    {
                        return ApiServiceResult<List<TripModel>>.IsFailure(ex.Message);
                    }
                }
                else if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    return ApiServiceResult<List<TripModel>>.IsFailure(EnumServerResult.TimedOut.ToString(), response.StatusCode);
                }

                return ApiServiceResult<List<TripModel>>.IsFailure(EnumServerResult.Error.ToString(), response.StatusCode);
            }
        }                

        /// <summary>
        /// Maps the gear references and the waypoint, then PUTs to the update path when ServerId
        /// exists or POSTs to the save path otherwise. WaypointCreateModel runs before any task is
        /// created, so a DependencyNotSyncedException for an unsynced trip or weather record is
        /// thrown straight to the caller.
        /// </summary>
        public Task<ApiServiceResult<WaypointModel>> SaveWaypoint(Waypoint waypoint, IEnumerable<(string type, long serverId)> userGearServerIdsByUserGearType, Trip trip, WeatherConditions weather, CancellationToken cancelToken = default)
        {
            var currentGear = userGearServerIdsByUserGearType.Select(ugr => new UserGearReference {Id = ugr.serverId, Type = ugr.type}).ToArray();
            var mappedWaypoint = WaypointCreateModel(waypoint, currentGear, trip, weather);
            if (waypoint.ServerId.HasValue)
            {
                return PutWaypoint(mappedWaypoint, cancelToken);
            }

            return PostWaypoint(mappedWaypoint, cancelToken);
        }

        /// <summary>
        /// Id is the waypoint's server id, or null for a new one, and TimestampDto is parsed with
        /// the invariant culture. Trip and weather are optional, but when given they must already
        /// have server ids, because the model refers to them only by those ids.
        /// </summary>
        private WaypointModel WaypointCreateModel(Waypoint waypoint, UserGearReference[] currentGear, Trip trip, WeatherConditions weather){
            
            var payloadData = new WaypointModel
                {
                    Id = waypoint.ServerId,
                    Latitude = waypoint.Latitude,
                    Longitude = waypoint.Longitude,
                    Notes = waypoint.Notes,
                    Type = waypoint.WaypointType,
                    Timestamp = DateTimeOffset.Parse(waypoint.TimestampDto, CultureInfo.InvariantCulture),
                    LastUpdated = waypoint.LastUpdated.ToDtoWithOffsetFromDto(waypoint.LastUpdatedDto),
                    IsPinnedToMap = waypoint.Pinned,
                    PhotoPath = waypoint.PhotoFileName,
                    WaypointSource = (WaypointSource?)waypoint.WaypointSource,
                    SourceDeviceId = waypoint.SourceDeviceId,
                    CurrentGear = currentGear,
                };
            
            if (trip != null)
            {
                if (trip.ServerId.HasValue is false)
                {
                    throw new DependencyNotSyncedException("Waypoint", waypoint.Id, "Trip", trip.Id);
                }

                payloadData.TripId = trip.ServerId.Value;
            }

            if (weather != null)
            {
                if (weather.ServerId.HasValue is false)
                {
                    throw new DependencyNotSyncedException("Waypoint", waypoint.Id, "Weather", weather.Id);
                }

                payloadData.WeatherConditionId = weather.ServerId.Value;
            }

            return payloadData;
        }

        /// <summary>
        /// Catches are waypoints with fish data and go to the same waypoint paths. The update model
        /// also sends Id, UserId and Deleted, while the create model leaves them out. As in
        /// SaveWaypoint, an unsynced trip or weather record throws DependencyNotSyncedException
        /// before any request, and a malformed TimestampDto throws FormatException.
        /// </summary>
        public Task<ApiServiceResult<CatchModelV3>> SaveCatch(Catch @catch, Waypoint waypoint, IEnumerable<(string type, long serverId)> userGearServerIdsByUserGearType, Trip trip, WeatherConditions weather, CancellationToken cancelToken = default)
        {
            var currentGear = userGearServerIdsByUserGearType.Select(ugr => new UserGearReference { Id = ugr.serverId, Type = ugr.type }).ToArray();
 
            if (waypoint.ServerId.HasValue)
            {
                var updateCatch = new CatchModelV3
                {
                    Harvest = @catch.Harvest,
                    Length = @catch.Length,
                    MethodId = @catch.MethodId,
                    SubSpeciesId = @catch.SubSpeciesId,
                    Weight = @catch.Weight,
                    Id = waypoint.ServerId.Value,
                    Latitude = waypoint.Latitude,
                    Longitude = waypoint.Longitude,
                    Notes = waypoint.Notes,
                    PhotoPath = waypoint.PhotoFileName,
                    IsPinnedToMap = waypoint.Pinned,
                    Type = waypoint.WaypointType,
                    UserId = waypoint.OwnerId,
                    Timestamp = DateTimeOffset.Parse(waypoint.TimestampDto, CultureInfo.InvariantCulture),
                    LastUpdated = waypoint.LastUpdated.ToDtoWithOffsetFromDto(waypoint.LastUpdatedDto),
                    Deleted = waypoint.Deleted == null ? (DateTimeOffset?)null : DateTimeOffset.Parse(waypoint.DeletedDto, CultureInfo.InvariantCulture),
                    CurrentGear = currentGear,
                    SourceDeviceId = waypoint.SourceDeviceId,
                    WaypointSource = (WaypointSource?)waypoint.WaypointSource
                };

                // The server-id checks are repeated in each branch, because each branch fills its
                // own model with the trip and weather ids.
                if (trip != null)
                {
                    if (trip.ServerId == null)
                    {
                        throw new DependencyNotSyncedException("Catch", @catch.Id, "Trip", trip.Id);
                    }

                    updateCatch.TripId = trip.ServerId;
                }

                if (weather != null)
                {
                    if (weather.ServerId == null)
                    {
                        throw new DependencyNotSyncedException("Catch", @catch.Id, "Weather", weather.Id);
                    }

                    updateCatch.WeatherConditionId = weather.ServerId;
                }

                return PutCatch(updateCatch, cancelToken);
            }
            else
            {
                var postCatch = new CatchModelV3
                {
                    Harvest = @catch.Harvest,
                    Length = @catch.Length,
                    MethodId = @catch.MethodId,
                    SubSpeciesId = @catch.SubSpeciesId,
                    Weight = @catch.Weight,
                    Latitude = waypoint.Latitude,
                    Longitude = waypoint.Longitude,
                    Notes = waypoint.Notes,
                    Type = waypoint.WaypointType,
                    Timestamp = DateTimeOffset.Parse(waypoint.TimestampDto, CultureInfo.InvariantCulture),
                    LastUpdated = waypoint.LastUpdated.ToDtoWithOffsetFromDto(waypoint.LastUpdatedDto),
                    IsPinnedToMap = waypoint.Pinned,
                    PhotoPath = waypoint.PhotoFileName,
                    WaypointSource = (WaypointSource?)waypoint.WaypointSource,
                    SourceDeviceId = waypoint.SourceDeviceId,
                    CurrentGear = currentGear,
                };

                if (trip != null)
                {
                    if (trip.ServerId == null)
                    {
                        throw new DependencyNotSyncedException("Catch", @catch.Id, "Trip", trip.Id);
                    }

                    postCatch.TripId = trip.ServerId;
                }

                if (weather != null)
                {
                    if (weather.ServerId == null)
                    {
                        throw new DependencyNotSyncedException("Catch", @catch.Id, "Weather", weather.Id);
                    }

                    postCatch.WeatherConditionId = weather.ServerId;
                }

                return PostCatch(postCatch, cancelToken);
            }
        }

        /// <summary>
        /// Always posts to the insert path and has no update branch. The trip is required and must
        /// be synced. Casting a null ServerId to long throws InvalidOperationException and a null
        /// trip throws NullReferenceException, both before the request.
        /// </summary>
        public Task<ApiServiceResult<WeatherConditionModel>> SaveWeather(WeatherConditions item, Trip trip, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Weather.InsertWeatherCondition}";

            var payload = new WeatherConditionModel
            {
                WindDirection = item.WindDirection,
                Clarity = item.Clarity,
                Moon = (MoonPhase?)item.Moon,
                AirPressure = item.AirPressure,
                AirPressureTrend = item.AirPressureTrend,
                AirTemp = item.AirTemp,
                Wind = item.Wind,
                WaterGauge = item.WaterGauge,
                WaterFlow = item.WaterFlow,
                WaterTemp = item.WaterTemp,
                SiteID = item.SiteName,
                Timestamp = item.Timestamp.ToDtoWithOffsetFromDto(item.TimestampDto),
                LastUpdated = item.LastUpdated.ToDtoWithOffsetFromDto(item.LastUpdatedDto),
                Deleted = item.Deleted == null ? (DateTimeOffset?)null : DateTimeOffset.Parse(item.DeletedDto, CultureInfo.InvariantCulture),
                TripId = (long)trip.ServerId,
            };

            return PostContent<WeatherConditionModel>(payload, url, cancelToken);
        }

        /// <summary>
        /// Posts one path point with PointType sent as its int value. The same synced-trip rule as
        /// in SaveWeather applies through the long cast.
        /// </summary>
        public async Task<ApiServiceResult<TripPathModel>> SaveTripPathPoint(TripPathPoint tripPathPoint, Trip trip, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.TripPathPoints.Endpoint}";

            var model = new TripPathModelForCreate
            {
                Longitude = tripPathPoint.Longitude,
                Latitude = tripPathPoint.Latitude,
                PointType = (int)tripPathPoint.PointType,
                Timestamp = DateTimeOffset.Parse(tripPathPoint.TimestampDto, CultureInfo.InvariantCulture),
                TripId = (long)trip.ServerId
            };

            return await PostContent<TripPathModel>(model, url, cancelToken);
        }

        /// <summary>
        /// Posts one cast with its method, position and invariant-parsed time, under the same
        /// synced-trip rule.
        /// </summary>
        public async Task<ApiServiceResult<CastModel>> SaveTripCast(TripCast item, Trip trip, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.TripCasts.Endpoint}";

            var model = new CastModel
            {
                MethodId = item.MethodId,
                Latitude = item.Latitude,
                Longitude = item.Longitude,
                Timestamp = DateTimeOffset.Parse(item.TimestampDto, CultureInfo.InvariantCulture),
                TripId = (long)trip.ServerId
            };

            return await PostContent<CastModel>(model, url, cancelToken);
        }

        /// <summary>
        /// Sends only the method and trip ids. A null MethodId on the local item throws on the long
        /// cast.
        /// </summary>
        public async Task<ApiServiceResult<TripMethodModelForCreate>> SaveTripMethod(TripMethod item, Trip trip, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.TripMethods.Endpoint}";

            var model = new TripMethodModelForCreate
            {
                MethodId = (long)item.MethodId,
                TripId = (long)trip.ServerId
            };

            return await PostContent<TripMethodModelForCreate>(model, url, cancelToken);
        }

        /// <summary>
        /// A missing Duration is sent as 0. TripId uses ServerId.Value, so an unsynced trip throws
        /// InvalidOperationException.
        /// </summary>
        public async Task<ApiServiceResult<TripTimeTrackModel>> SaveTripTimeTracking(TripTimeTracking item, Trip trip, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.TripTimeTracking.Endpoint}";

            var model = new TripTimeTrackModel
            {
                EventType = item.TripEventType,
                Duration = (int?)item.Duration ?? 0,
                EventTime = DateTimeOffset.Parse(item.EventTimeDto, CultureInfo.InvariantCulture),                
                TripId = trip.ServerId.Value,
                ConnectionType = item.ConnectionType,
                IsConnected = item.IsConnected,
                DeviceId = item.DeviceId
            };

            return await PostContent<TripTimeTrackModel>(model, url, cancelToken);
        }

        /// <summary>
        /// The site code goes into the query as given, and BlockingTimeout applies.
        /// </summary>
        public Task<ApiServiceResult<UsgsWaterDataModel>> GetCurrentWaterData(string usgsSiteCode, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Weather.CurrentWaterData}?usgsSiteCode={usgsSiteCode}";

            return GetContent<UsgsWaterDataModel>(url, cancelToken, BlockingTimeout);
        }

        /// <summary>
        /// Posts the location with an optional trip id, site code, water depth and water
        /// temperature. Unset optional values are serialized as JSON null.
        /// </summary>
        public Task<ApiServiceResult<CurrentConditions>> GetCurrentWeather(MvxCoordinates coordinates, 
                                                                                  long? tripServerId = null, 
                                                                                  string usgsSiteCode = null, 
                                                                                  decimal? waterTemp = null,
                                                                                  decimal? waterDepth = null,
                                                                                  CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Weather.CurrentConditions}";

            var payload = new GetCurrentConditionsForLocationRequest
            {
                Location = new JalvoTro.Web.Api.Models.Weather.Location(coordinates.Latitude, coordinates.Longitude),
                TripId = tripServerId,
                UsgsSiteCode = usgsSiteCode,
                WaterDepth = waterDepth,
                WaterTemperature = waterTemp,
            };

            return PostContent<CurrentConditions>(payload, url, cancelToken, BlockingTimeout);
        }

        /// <summary>
        /// Posts only a Location built from the coordinates, under BlockingTimeout.
        /// </summary>
        public Task<ApiServiceResult<Forecast>> GetForecast(MvxCoordinates coordinates, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Weather.Forecast}";

            var payload = new JalvoTro.Web.Api.Models.Weather.Location(coordinates.Latitude, coordinates.Longitude);

            return PostContent<Forecast>(payload, url, cancelToken, BlockingTimeout);
        }

        #region Task Methods for SYNC

        /// <summary>
        /// New waypoints and new catches both POST to the v3 save path.
        /// </summary>
        private async Task<ApiServiceResult<WaypointModel>> PostWaypoint(WaypointModel model, CancellationToken cancelToken)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Waypoint.SaveWaypoint}";

            return await PostContent<WaypointModel>(model, url, cancelToken);
        }

        /// <summary>
        /// Builds the PATCH body through PatchHelper.ToDictionary from the trip and the listed
        /// property names, so only those fields are sent. The trip id also appears in the URL.
        /// TripStart, Participants and the device fields are not in the list.
        /// </summary>
        private async Task<ApiServiceResult<TripModel>> PatchTrip(TripModel trip, CancellationToken cancelToken)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Trips.Endpoint}/{trip.TripId}";

            var supportedFields = new []{
                nameof(TripModel.TripId),
                nameof(TripModel.LocationName),
                nameof(TripModel.PhotoPath),
                nameof(TripModel.TripEnd),
                nameof(TripModel.ActiveTime),
                nameof(TripModel.Distance),
                nameof(TripModel.Notes),
                nameof(TripModel.Permissions),
                nameof(TripModel.LastUpdated),
                nameof(TripModel.WaterSourceName),
                nameof(TripModel.Latitude),
                nameof(TripModel.Longitude),
                nameof(TripModel.IsFullySynced),
                nameof(TripModel.HasStuckChildren),
                nameof(TripModel.Deleted),
                nameof(TripModel.TripMode),
                nameof(TripModel.CustomBodyOfWater),
                nameof(TripModel.BodyOfWaterId)
            };

            var patch = PatchHelper.ToDictionary(trip, supportedFields);

            return await PatchContent<TripModel>(patch, url, cancelToken);
        }

        /// <summary>
        /// Updates go by PUT to the v3 update path. The server id travels inside the model, not in
        /// the URL.
        /// </summary>
        private async Task<ApiServiceResult<WaypointModel>> PutWaypoint(WaypointModel model, CancellationToken cancelToken)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Waypoint.UpdateWaypoint}";

            var result = await PutContent(model, url, cancelToken);
            if (result.Failure) return ApiServiceResult<WaypointModel>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<WaypointModel>.ProcessResult(response);
            }
        }

        /// <summary>
        /// Catches use the waypoint save path, with the catch model's extra fields in the body.
        /// </summary>
        private async Task<ApiServiceResult<CatchModelV3>> PostCatch(CatchModelV3 model, CancellationToken cancelToken)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Waypoint.SaveWaypoint}";

            return await PostContent<CatchModelV3>(model, url, cancelToken);
        }

        /// <summary>
        /// Catch updates use the waypoint update path and decode the reply as CatchModelV3.
        /// </summary>
        private async Task<ApiServiceResult<CatchModelV3>> PutCatch(CatchModelV3 model, CancellationToken cancelToken)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Waypoint.UpdateWaypoint}";

            var result = await PutContent(model, url, cancelToken);
            if (result.Failure) return ApiServiceResult<CatchModelV3>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<CatchModelV3>.ProcessResult(response);
            }
        }

        public async Task<ApiServiceResult<HeartbeatResponseModel>> HeartbeatPulse(DateTimeOffset lastPulse, CancellationToken cancelToken = default)
        {
            try
            {
                var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Heartbeat.Pulse}";

                var heartbeatRequest = new HeartbeatRequestModel
                {
                    AfterDate = lastPulse,
                    Platform = Platform,
                    AppVersion = $"{_deviceSpecific.Version.Major}.{_deviceSpecific.Version.Minor}.{_deviceSpecific.Version.Build}"
                };

                var result = await PostContent(heartbeatRequest, url, cancelToken);
                if (result.Failure)
                {
                    return ApiServiceResult<HeartbeatResponseModel>.IsFailure(result);
                }

                using (var response = result.Payload)
                {
                    return await ResponseHelper<HeartbeatResponseModel>.ProcessResult(response);
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrows only a cancellation the caller asked for. A cancellation from the
                // deadline falls through to the timeout result.
                cancelToken.ThrowIfCancellationRequested();
                return ApiServiceResult<HeartbeatResponseModel>.IsFailure("Timeout", HttpStatusCode.RequestTimeout);
            }
            catch (Exception e)
            {
                return ApiServiceResult<HeartbeatResponseModel>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// One save path handles both create and update, with Id carrying the server id or null.
        /// DeviceId is upper-cased so that every id is sent in one case form, and each property
        /// value becomes a key/value pair. userGearPropertyValues must not be null, because Select
        /// throws on it.
        /// </summary>
        public Task<ApiServiceResult<UserGearModel>> SaveUserGear(UserGear userGear, UserGearPropertyValue[] userGearPropertyValues, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.UserGear.SaveUserGear}";

            var payload = new UserGearModel
            {
                Deleted = userGear.DeletedDto.ToNullableDto(),
                LastUpdated = userGear.LastUpdated.ToDtoWithOffsetFromDto(userGear.LastUpdatedDto),
                Id = userGear.ServerId,
                ImageUrl = userGear.ImageUrl,
                Notes = userGear.Notes,
                UserId = LoginManager.UserId,
                GearFamilyId = userGear.GearFamilyId,
                GearItemId = userGear.GearItemId,
                Created = userGear.CreatedDto.ToNullableDto(),
                DeviceId = userGear.DeviceId?.ToUpper()
            };

            payload.Properties = userGearPropertyValues.Select(p => new GearPropertyModel {Key = p.Key, Value = p.Value}).ToArray();

            return PostContent<UserGearModel>(payload, url, cancelToken);
        }

        /// <summary>
        /// Rod, reel and line are optional, and a missing part sends a null id. A part with no
        /// server id also sends null.
        /// </summary>
        public Task<ApiServiceResult<UserRigModel>> SaveUserRig(UserRig userRig, UserGear userRod, UserGear userReel, UserGear userLine, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.UserGear.SaveUserRig}";

            UserRigModel payload = new UserRigModel
            {
                Deleted = userRig.DeletedDto.ToNullableDto(),
                LastUpdated = userRig.LastUpdated.ToDtoWithOffsetFromDto(userRig.LastUpdatedDto),
                Id = userRig.ServerId,
                ImageUrl = userRig.ImageUrl,
                Notes = userRig.Notes,
                Name = userRig.Name,
                UserId = LoginManager.UserId,
                Created = userRig.CreatedDto.ToNullableDto(),
                UserReelId = userReel?.ServerId,
                UserRodId = userRod?.ServerId,
                UserLineId = userLine?.ServerId
            };

            return PostContent<UserRigModel>(payload, url, cancelToken);
        }

        /// <summary>
        /// Fetches a map service token from the v2 path and decodes it as EsriTokenModel.
        /// </summary>
        public async Task<ApiServiceResult<EsriTokenModel>> GetEsriToken(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.ArcGIS.ArcGISToken}";

            var result = await GetContent(url, cancelToken);
            if (result.Failure) return ApiServiceResult<EsriTokenModel>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<EsriTokenModel>.ProcessResult(response);
            }
        }

        /// <summary>
        /// url is used as it is, not joined to the server base, and is downloaded through
        /// GetByteArrayAsync under BlockingTimeout. The catches here follow the HeartbeatPulse rule
        /// of rethrowing only a cancellation the caller requested.
        /// </summary>
        public async Task<ApiServiceResult<byte[]>> GetImageDataForUrl(string url, CancellationToken cancelToken = default)
        {
            try
            {
                return await GetByteArrayAsync(url, BlockingTimeout, cancelToken);
            }
            catch (OperationCanceledException)
            {
                cancelToken.ThrowIfCancellationRequested();
                return ApiServiceResult<byte[]>.IsFailure("Timeout", HttpStatusCode.RequestTimeout);
            }
            catch (Exception e)
            {
                return ApiServiceResult<byte[]>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// The feedback text rides URL-encoded in the query, not in the body. The body is the JSON
        /// literal null.
        /// </summary>
        public async Task<ApiServiceResult> SendUserFeedback(string feedbackContent, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.UserFeedback.Endpoint}?feedback={WebUtility.UrlEncode(feedbackContent)}";

            var result = await PostContent(null, url, cancelToken, BlockingTimeout);
            if (result.Failure) return ApiServiceResult.From(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper.ProcessResult(response);
            }
        }

        /// <summary>
        /// Weather for a single trip is allowed two minutes instead of the one-minute default.
        /// </summary>
        public Task<ApiServiceResult<WeatherConditionModel[]>> GetWeatherConditionsForTrip(long tripServerId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Trips.WeatherForTrip, tripServerId)}";

            return GetContent<WeatherConditionModel[]>(url, cancelToken, TimeSpan.FromMinutes(2));
        }

        /// <summary>
        /// Same as GetWeatherConditionsForTrip, against the backfilled conditions path.
        /// </summary>
        public Task<ApiServiceResult<WeatherConditionModel[]>> GetBackfilledWeatherConditionsForTrip(long tripServerId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Trips.BackfilledWeatherForTrip, tripServerId)}";

            return GetContent<WeatherConditionModel[]>(url, cancelToken, TimeSpan.FromMinutes(2));
        }

        /// <summary>
        /// User gear syncs through the POST delta helper from the nested UserGear paths.
        /// </summary>
        public Task<ApiServiceResult<UserGearModel[]>> GetNewOrUpdatedUserGear(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.UserGear.GetUserGearAfterDate}";

            return GetNewOrUpdatedEntities<UserGearModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// Kayak and rod starter data are both body-less POSTs decoded into their own models.
        /// </summary>
        public Task<ApiServiceResult<InitialKayakModel>> GetInitialKayakData(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetInitialKayakData}";

            return PostContent<InitialKayakModel>(null, url, cancelToken);
        }
       
        /// <summary>
        /// The MAC address is sent as a query parameter, and the reply decodes straight into the
        /// device type enum.
        /// </summary>
        public async Task<ApiServiceResult<ConnectedDeviceTypeEnum>> GetDeviceType(string macAddress, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.ConnectedDevices.DeviceType}";

            var queryParams = new Dictionary<string, string>
            {
                { "macAddress", macAddress },
            };

            var result = await GetContent(queryParams, url, cancelToken);
            if (result.Failure) return ApiServiceResult<ConnectedDeviceTypeEnum>.IsFailure(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper<ConnectedDeviceTypeEnum>.ProcessResult(response);
            }
        }

        /// <summary>
        /// When battery and signal are both exactly 0, nothing is sent and OK is returned, so an
        /// empty reading never reaches the server. A non-zero value in either one sends the full
        /// reading.
        /// </summary>
        public async Task<ApiServiceResult> SaveConnectedDeviceHealth(string macAddress, DateTimeOffset timestamp, double batteryHealth, double signalStrength, CancellationToken cancelToken = default)
        {
            if (batteryHealth == 0 && signalStrength == 0)
            {
                return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
            }

            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.ConnectedDevices.DeviceHealth}";

            var model = new ConnectedDeviceHealthModel
            {
                BatteryHealth = batteryHealth,
                MacAddress = macAddress,
                SignalStrength = signalStrength,
                Timestamp = timestamp
            };

            var response = await PostContent(model, url, cancelToken);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Body-less POST to the tackle path for the initial rod data.
        /// </summary>
        public Task<ApiServiceResult<InitialRodModel>> GetInitialRodData(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Gear.GetInitialRodData}";

            return PostContent<InitialRodModel>(null, url, cancelToken);
        }

        /// <summary>
        /// GETs the featured products list and decodes it as a sequence of models.
        /// </summary>
        public Task<ApiServiceResult<IEnumerable<FeaturedProductModel>>> GetFeaturedProducts(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.FeatureProducts.FeaturedProducts}";

            return GetContent<IEnumerable<FeaturedProductModel>>(url, cancelToken);
        }

        /// <summary>
        /// User badges sync through the POST delta helper.
        /// </summary>
        public Task<ApiServiceResult<UserBadgeModel[]>> GetNewOrUpdatedUserBadges(DateTimeOffset lastSync, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.UserBadges.GetUserBadgesAfterDate}";

            return GetNewOrUpdatedEntities<UserBadgeModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// Earned must hold a value, because .Value throws on an empty result. The trip is optional
        /// and its server id is cast to int?, and Type is cast to the API's badge enum.
        /// </summary>
        public Task<ApiServiceResult<UserBadgeModel>> SaveUserBadge(UserBadge userBadge, Trip trip, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.UserBadges.SaveUserBadge}";

            var model = new UserBadgeModel
            {
                BrandId = userBadge.BrandId,
                Deleted = userBadge.DeletedDto.ToNullableDto(),
                Earned = userBadge.Earned.ToNullableDto().Value,
                Id = userBadge.ServerId,
                LastUpdated = userBadge.LastUpdated.ToDtoWithOffsetFromDto(userBadge.LastUpdatedDto),
                TripId = (int?)trip?.ServerId,
                Type = (BadgeType)userBadge.Type,
                Level = userBadge.Level,
                Seen = userBadge.Seen,
            };

            return PostContent<UserBadgeModel>(model, url, cancelToken);
        }

        /// <summary>
        /// Reads the public share once as SharedUserGearModel to learn its GearType, then decodes
        /// the response again by type. Rigs are decoded as SharedUserRigModel and converted back to
        /// the base result type; every other listed type uses SharedUserGearModel. An unknown type
        /// returns a failure that names it.
        /// </summary>
        public async Task<ApiServiceResult<SharedUserGearModel>> GetSharedUserGear(string permalinkId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Shares.Endpoint}/public/{permalinkId}/usergear";

            var result = await GetContent(url, cancelToken).ConfigureAwait(false);
            if (result.Failure) return ApiServiceResult<SharedUserGearModel>.IsFailure(result);

            using (var response = result.Payload)
            {
                var sharedUserGearModelResult = await ResponseHelper<SharedUserGearModel>.ProcessResult(response);
                // A failed first decode is returned unchanged, before any gear type is read.
                if (sharedUserGearModelResult.Failure) return sharedUserGearModelResult;
                
                GearType gearType = sharedUserGearModelResult.Payload.GearType;
                return gearType switch
                {
                    GearType.Vessel => ApiServiceResult<SharedUserGearModel>.From<SharedUserGearModel, SharedUserGearModel>(await ResponseHelper<SharedUserGearModel>.ProcessResult(response)),
                    GearType.Lure => ApiServiceResult<SharedUserGearModel>.From<SharedUserGearModel, SharedUserGearModel>(await ResponseHelper<SharedUserGearModel>.ProcessResult(response)),
                    GearType.Reel => ApiServiceResult<SharedUserGearModel>.From<SharedUserGearModel, SharedUserGearModel>(await ResponseHelper<SharedUserGearModel>.ProcessResult(response)),
                    GearType.Rod => ApiServiceResult<SharedUserGearModel>.From<SharedUserGearModel, SharedUserGearModel>(await ResponseHelper<SharedUserGearModel>.ProcessResult(response)),
                    GearType.Bait => ApiServiceResult<SharedUserGearModel>.From<SharedUserGearModel, SharedUserGearModel>(await ResponseHelper<SharedUserGearModel>.ProcessResult(response)),
                    GearType.Rig => ApiServiceResult<SharedUserGearModel>.From<SharedUserRigModel, SharedUserGearModel>(await ResponseHelper<SharedUserRigModel>.ProcessResult(response)),
                    GearType.Line => ApiServiceResult<SharedUserGearModel>.From<SharedUserGearModel, SharedUserGearModel>(await ResponseHelper<SharedUserGearModel>.ProcessResult(response)),
                    GearType.Fly => ApiServiceResult<SharedUserGearModel>.From<SharedUserGearModel, SharedUserGearModel>(await ResponseHelper<SharedUserGearModel>.ProcessResult(response)),
                    _ => ApiServiceResult<SharedUserGearModel>.IsFailure($"Invalid GearType {gearType}"),
                };
            }
        }

        /// <summary>
        /// GETs the user's share statistics.
        /// </summary>
        public Task<ApiServiceResult<ShareStatisticsModel>> GetShareStatistics(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Shares.Statistics}";

            return GetContent<ShareStatisticsModel>(url, cancelToken);
        }

        /// <summary>
        /// The user id goes into the path after a slash.
        /// </summary>
        public Task<ApiServiceResult<ProfileModel[]>> GetFriends(Guid userId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.GetFriends}/{userId}";

            return GetContent<ProfileModel[]>(url, cancelToken);
        }

        /// <summary>
        /// The reply decodes straight into an int count.
        /// </summary>
        public Task<ApiServiceResult<int>> GetFriendCount(CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.GetFriendCount}";

            return GetContent<int>(url, cancelToken);
        }

        /// <summary>
        /// The search text is URL-encoded, and skip and take page the results.
        /// </summary>
        public Task<ApiServiceResult<SearchResults>> SearchForAnglers(string searchText, int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.SearchForAnglers}?search={WebUtility.UrlEncode(searchText)}&skip={skip}&take={take}";

            return GetContent<SearchResults>(url, cancelToken);
        }

        /// <summary>
        /// Get the current notifications
        /// </summary>
        /// <param name="skip"> number of items to skip past to start supplying results</param>
        /// <param name="take"> number of items to return in the result set</param>
        /// <param name="cancelToken"> cancellation token for the request</param>
        /// <returns></returns>
        public async Task<ApiServiceResult<NotificationModel[]>> GetNotifications(int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Notifications.GetNotifications}?skip={skip}&take={take}";

            return await GetContent<NotificationModel[]>(url, cancelToken);
        }

        /// <summary>
        /// Remove the notification from server side
        /// </summary>
        /// <param name="notificationId">Notification Id</param>
        /// <param name="cancelToken"> cancellation token for the request</param>
        /// <returns></returns>
        public async Task<ApiServiceResult> RemoveNotification(long notificationId, CancellationToken cancelToken = default)
        {
            // Clears a notification with a body-less POST. The current UTC time is appended in
            // DateTime's default text form.
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Notifications.ClearNotification}?notificationId={notificationId}&timestamp={DateTime.UtcNow}";

            var response = await PostContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Suggested anglers, live anglers and experts all page with skip and take. Live anglers
        /// also filter by level, written here by enum name, whereas GetFeedItems sends the number.
        /// </summary>
        public Task<ApiServiceResult<ProfileModel[]>> GetAnglersYouMayKnow(int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.GetAnglersYouMayKnow}?skip={skip}&take={take}";

            return GetContent<ProfileModel[]>(url, cancelToken);
        }

        public Task<ApiServiceResult<ProfileModel[]>> GetLiveAnglers(Permissions level, int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.GetLiveAnglers}?level={level}&skip={skip}&take={take}";

            return GetContent<ProfileModel[]>(url, cancelToken);
        }

        public Task<ApiServiceResult<ProfileModel[]>> GetZaldevanExperts(int skip, int take, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Profile.GetZaldevanExperts}?skip={skip}&take={take}";

            return GetContent<ProfileModel[]>(url, cancelToken);
        }

        /// <summary>
        /// The v1 friend actions are GETs with the code in the path. The response is passed to
        /// ApiServiceResult.From, and no body is read here.
        /// </summary>
        public async Task<ApiServiceResult> AddFriend(string friendCode, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.Add, friendCode)}";

            var response = await GetContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// A body-less POST, decoded into the resulting friend request.
        /// </summary>
        public async Task<ApiServiceResult<ProfileModel.FriendRequest>> UnfriendAsync(string userId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.Unfriend, userId)}";
            return await PostContent<ProfileModel.FriendRequest>(url, cancelToken, refreshJwtOnUnauthorized:true).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the v2 accept path with POST, whereas AcceptRequest below uses the v1 path with
        /// GET.
        /// </summary>
        public async Task<ApiServiceResult> AcceptRequestAsync(string userId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V2.Friends.Accept, userId)}";

            var response = await PostContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Sending a request is a GET that returns the friend request created.
        /// </summary>
        public async Task<ApiServiceResult<ProfileModel.FriendRequest>> SendRequestAsync(string userId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.SendRequest, userId)}";
            return await GetContent<ProfileModel.FriendRequest>(url, cancelToken).ConfigureAwait(false);
        }

        public async Task<ApiServiceResult> RemoveFriend(string friendCode, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.Remove, friendCode)}";

            var response = await GetContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        public async Task<ApiServiceResult> AcceptRequest(string friendCode, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.Accept, friendCode)}";

            var response = await GetContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        public async Task<ApiServiceResult> DeclineRequest(string friendCode, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.Decline, friendCode)}";

            var response = await GetContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        public async Task<ApiServiceResult> BlockUser(string friendCode, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.Block, friendCode)}";

            var response = await GetContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        public async Task<ApiServiceResult> UnblockUser(string friendCode, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Friends.Unblock, friendCode)}";

            var response = await GetContent(url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Fetches a public profile, with the user id in the path placeholder.
        /// </summary>
        public Task<ApiServiceResult<PublicProfileModel>> GetProfile(Guid userId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{string.Format(Urls.Api.V1.Profile.GetProfile, userId)}";

            return GetContent<PublicProfileModel>(url, cancelToken);
        }

        /// <summary>
        /// Posts the profile changes and returns only success or failure.
        /// </summary>
        public async Task<ApiServiceResult> UpdateProfile(UpdateProfileModel model, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Users.UpdateProfile}";

            var response = await PostContent(model, url, cancelToken: cancelToken, refreshJwtOnUnauthorized: true);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Uploads log bytes that are already zipped through the media upload path. The file name
        /// joins the user id, a fixed tag, the current UTC ticks and a .zip extension.
        /// </summary>
        public async Task<ApiServiceResult> UploadDeviceLogs(byte[] logs, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Images.UploadUserMediaModel}";

            var model = new UserMediaUploadModel
            {
                UserId = LoginManager.UserId,
                Filename = $"{LoginManager.UserId}_device_logs_" + DateTime.UtcNow.Ticks.ToString() + ".zip",
                FileBytesEncoded = Convert.ToBase64String(logs)
            };

            var result = await PostContent(model, url, cancelToken);
            if (result.Failure) return ApiServiceResult.From(result);

            using (var response = result.Payload)
            {
                return await ResponseHelper.ProcessResult(response);
            }
        }

        /// <summary>
        /// Tournaments sync through the POST delta helper.
        /// </summary>
        public Task<ApiServiceResult<TournamentModel[]>> GetNewOrUpdatedTournaments(DateTimeOffset lastSync,
            CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Tournaments.GetTournamentsAfterDate}";
            return GetNewOrUpdatedEntities<TournamentModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// The user's own tournament participation syncs through the same helper.
        /// </summary>
        public Task<ApiServiceResult<ParticipantModel[]>> GetNewOrUpdatedParticipation(DateTimeOffset lastSync,
            CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Tournaments.GetMyParticipationAfterDate}";
            return GetNewOrUpdatedEntities<ParticipantModel>(url, lastSync, cancelToken);
        }

        /// <summary>
        /// CreatedDto and LastUpdatedDto are required and parsed with the invariant culture, while
        /// Completed and Deleted are optional. The catch id sequence is kept as given and
        /// enumerated when the body is serialized.
        /// </summary>
        public Task<ApiServiceResult<ParticipantModel>> SaveParticipation(PelraRio.LocalStorage.Models.Tournaments.Participant participant, IEnumerable<long> catchWaypointServerIds, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Tournaments.SaveParticipation}";

            var payload = new ParticipantModel
            {
                Completed = participant.CompletedDto?.ToNullableDto(),
                Created = DateTimeOffset.Parse(participant.CreatedDto, CultureInfo.InvariantCulture),
                CompletionPercent = participant.CompletionPercent,
                Deleted = participant.DeletedDto?.ToNullableDto(),
                Id = participant.ServerId,
                LastUpdated = DateTimeOffset.Parse(participant.LastUpdatedDto, CultureInfo.InvariantCulture),
                TournamentId = participant.TournamentId,
                CatchWaypointIds = catchWaypointServerIds,
            };

            return PostContent<ParticipantModel>(payload, url, cancelToken);
        }

        /// <summary>
        /// force goes into the query as bool text, "True" or "False", and the call runs under
        /// BlockingTimeout.
        /// </summary>
        public async Task<ApiServiceResult> LinkAppleAccount(SiwaModel model, bool force, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Accounts.LinkApple}?force={force}";
            
            var response = await PostContent(model, url, cancelToken, BlockingTimeout).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Wraps the push token in a model and posts it.
        /// </summary>
        public async Task<ApiServiceResult> RegisterNotificationToken(string token, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Users.RegisterNotificationToken}";

            var model = new RegisterNotificationTokenModel
            {
                Token = token
            };

            var response = await PostContent(model, url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Sends one permalink to a set of friends, together with its page type.
        /// </summary>
        public async Task<ApiServiceResult> ShareToFriends(Guid permalinkId, SharedPageTypeEnum sharedPageType, IEnumerable<Guid> friendCodes, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Shares.ShareToFriends}";

            var model = new ShareToFriendsModel
            {
                Friends = friendCodes,
                PermalinkId = permalinkId,
                ShareType = sharedPageType
            };

            var response = await PostContent(model, url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// Sends one challenge id to a set of friends.
        /// </summary>
        public async Task<ApiServiceResult> ShareChallengeToFriends(long challengeId, IEnumerable<Guid> friendCodes, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Shares.ShareChallengeToFriends}";

            var payload = new ShareChallengeModel
            {
                Friends = friendCodes,
                ChallengeId = challengeId
            };

            var response = await PostContent(payload, url, cancelToken).ConfigureAwait(false);

            return ApiServiceResult.From(response);
        }

        /// <summary>
        /// The challenge id goes in the query and the body is null. The reply uses the tournaments
        /// namespace's participation model.
        /// </summary>
        public Task<ApiServiceResult<JalvoTro.Web.Api.Models.Tournaments.ChallengeParticipationModel[]>> GetFriendsLeaderboard(long challengeId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V2.Tournaments.FriendLeaderboard}?ChallengeId={challengeId}";

            return PostContent<JalvoTro.Web.Api.Models.Tournaments.ChallengeParticipationModel[]>(null, url, cancelToken);
        }

        /// <summary>
        /// Posts the user and challenge ids and decodes the catches that count toward that
        /// challenge.
        /// </summary>
        public Task<ApiServiceResult<CatchModelV3[]>> GetParticipatingCatches(Guid userId, long challengeId, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Tournaments.ParticipatingCatches}";

            var payload = new ParticipatingCatchesRequest
            {
                UserId = userId,
                ChallengeId = challengeId
            };

            return PostContent<CatchModelV3[]>(payload, url, cancelToken);
        }

        /// <summary>
        /// A null userId is sent as JSON null in the request model.
        /// </summary>
        public Task<ApiServiceResult<FullFriendsLeaderboardModel>> GetFullFriendsLeaderboard(string userId = null, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.Tournaments.FriendLeaderboard}";

            var payload = new FriendsLeaderboardRequestModel
            {
                UserId = userId
            };

            return PostContent<FullFriendsLeaderboardModel>(payload, url, cancelToken);
        }

        /// <summary>
        /// The Guid is serialized as a JSON string body. The v3 delete path is called under
        /// BlockingTimeout, and the reply is decoded as a string.
        /// </summary>
        public Task<ApiServiceResult<string>> DeleteAccount(Guid guid, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V3.Accounts.DeleteAccount}";

            return PostContent<string>(guid, url, cancelToken, BlockingTimeout);
        }

        /// <summary>
        /// An anonymous object serializes to {"Latitude":...,"Longitude":...}, taking its property
        /// names from the coordinates.
        /// </summary>
        internal Task<ApiServiceResult<SearchResultsByLocation>> GetBodiesOfWaterNearLocation(MvxGeoLocation locationForWater, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.BodiesOfWater.NearLocation}";

            var payload = new { locationForWater.Coordinates.Latitude, locationForWater.Coordinates.Longitude };

            return PostContent<SearchResultsByLocation>(payload, url, cancelToken);
        }

        /// <summary>
        /// The id array is the whole body, sent as a JSON array.
        /// </summary>
        internal Task<ApiServiceResult<BodyOfWaterModel[]>> GetBodiesOfWater(int[] ids, CancellationToken cancelToken = default)
        {
            var url = $"{_appConfig.ServerUrlApiV1}{Urls.Api.V1.BodiesOfWater.GetList}";

            return PostContent<BodyOfWaterModel[]>(ids, url, cancelToken);
        }
        #endregion
        #endregion

        /// <summary>
        /// Built once and shared by every instance. Id is the enum's numeric value and Type its
        /// name, the same pairing GetUrlForUserGear gets from SharedPageTypeModel.FromEnum.
        /// </summary>
        private static readonly JalvoTro.Web.Api.Models.SharedPageTypeModel _tripSharedPageTypeModel = new JalvoTro.Web.Api.Models.SharedPageTypeModel
        {
            Id = (long)SharedPageTypeEnum.Trip,
            Type = SharedPageTypeEnum.Trip.ToString()
        };

        /// <summary>
        /// Catch page type, used by GetGloballyPublicPermalinkForCatch.
        /// </summary>
        private static readonly JalvoTro.Web.Api.Models.SharedPageTypeModel _catchSharedPageTypeModel = new JalvoTro.Web.Api.Models.SharedPageTypeModel
        {
            Id = (long)SharedPageTypeEnum.Catch,
            Type = SharedPageTypeEnum.Catch.ToString()
        };

        /// <summary>
        /// Waypoint page type, used by GetGloballyPublicPermalinkForWaypoint.
        /// </summary>
        private static readonly JalvoTro.Web.Api.Models.SharedPageTypeModel _waypointSharedPageTypeModel = new JalvoTro.Web.Api.Models.SharedPageTypeModel
        {
            Id = (long)SharedPageTypeEnum.Waypoint,
            Type = SharedPageTypeEnum.Waypoint.ToString()
        };
    }
}
