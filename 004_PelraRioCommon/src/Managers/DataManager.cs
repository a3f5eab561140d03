using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.User;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.OldModels;
using MvvmCross;
using Newtonsoft.Json.Linq;

namespace PelraRio.Common.Managers
{
    /// <summary>
    /// Account calls for the sign-in, registration and profile screens. Each call goes to the API
    /// as is; storing the session and the profile fields is left to the screens, which do it once
    /// a call succeeds.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// A token that expires within this margin is refreshed ahead of time.
        /// </summary>
        private static readonly TimeSpan RefreshMargin = TimeSpan.FromMinutes(1);

        private static int _refreshRunning;

        readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

        public Task<ApiServiceResult<UserModelAfterLoginV3>> UserLogin(LoginModel loginModel, CancellationToken cancelToken = default)
            => _apiService.UserLogin(loginModel, cancelToken);

        public Task<ApiServiceResult<UserModelAfterLoginV3>> UserExternalLogin(ExternalLoginModel externalLoginModel, CancellationToken cancelToken = default)
            => _apiService.UserExternalLogin(externalLoginModel, cancelToken);

        public Task<ApiServiceResult<RegisterModelResult>> UserRegister(UserModelForCreate registerModel, CancellationToken cancelToken = default)
            => _apiService.UserRegister(registerModel, cancelToken);

        public Task<ApiServiceResult<UserModel>> UpdateUserProfileData(ClientProfileUpdateModel model, CancellationToken cancelToken = default)
            => _apiService.UpdateUserProfileData(model, cancelToken);

        public Task<ApiServiceResult<UserModel>> UpdateUserPassword(ClientProfileUpdateModel model, CancellationToken cancelToken = default)
            => _apiService.UpdateUserPassword(model, cancelToken);

        public Task<ApiServiceResult<string>> DeleteAccount(Guid userId, CancellationToken cancelToken = default)
            => _apiService.DeleteAccount(userId, cancelToken);

        public Task<ApiServiceResult<ClientWaterDataSearchModelResult>> USGSSiteSearch(string latitude, string longitude, CancellationToken cancelToken = default)
            => _apiService.USGSSiteSearch(latitude, longitude, cancelToken);

        /// <summary>
        /// Starts a token refresh in the background when the stored token has expired or is about
        /// to. Returns at once; only one refresh runs at a time. A token whose expiry cannot be
        /// read is left alone, and a 401 reply refreshes it instead.
        /// </summary>
        public static void RefreshTokenIfNeeded()
        {
            if (!LoginManager.UserIsLoggedIn) return;

            var expires = GetExpiry(LoginManager.LoginToken);
            if (expires == null || expires.Value - RefreshMargin > DateTimeOffset.UtcNow) return;

            if (Interlocked.Exchange(ref _refreshRunning, 1) == 1) return;

            Task.Run(async () =>
            {
                try
                {
                    await Mvx.IoCProvider.Resolve<ApiService>().RefreshJwt().ConfigureAwait(false);
                }
                finally
                {
                    Interlocked.Exchange(ref _refreshRunning, 0);
                }
            });
        }

        /// <summary>
        /// Reads the "exp" claim (seconds since 1970) from the token's middle part.
        /// </summary>
        private static DateTimeOffset? GetExpiry(string jwt)
        {
            var parts = jwt?.Split('.');
            if (parts == null || parts.Length != 3) return null;

            try
            {
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                var exp = claims["exp"];
                if (exp == null || (exp.Type != JTokenType.Integer && exp.Type != JTokenType.Float)) return null;
                return DateTimeOffset.FromUnixTimeSeconds((long)exp);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
