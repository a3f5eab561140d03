using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using PelraRio.Common.Providers;
using PelraRio.OldModels;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// Facebook sign-in through the Facebook SDK. The login screen's activity result reaches the
    /// SDK through CallbackManager; a successful login gives a token, with which the Graph API
    /// gives the user's id, e-mail and name.
    /// </summary>
    public class FacebookAndroid : Java.Lang.Object, IFacebook, IFacebookCallback, GraphRequest.ICallback
    {
        TaskCompletionSource<FacebookUserObject> _loginTcs;

        public ICallbackManager CallbackManager { get; } = CallbackManagerFactory.Create();

        public FacebookAndroid()
        {
            LoginManager.Instance.RegisterCallback(CallbackManager, this);
        }

        public Task<FacebookUserObject> LoginAsync(CancellationToken cancelToken = default)
        {
            var loginTcs = _loginTcs = new TaskCompletionSource<FacebookUserObject>();
            cancelToken.Register(() => loginTcs.TrySetCanceled());

            LoginManager.Instance.LogInWithReadPermissions(CrossCurrentActivity.Current.Activity, new[] { "public_profile", "email" });
            return loginTcs.Task;
        }

        public void OnCancel() => _loginTcs?.TrySetCanceled();

        public void OnError(FacebookException error) => _loginTcs?.TrySetException(error);

        public void OnSuccess(Java.Lang.Object result)
            => GraphRequest.NewGraphPathRequest(((LoginResult)result).AccessToken, "me?fields=id,email,first_name,last_name", this).ExecuteAsync();

        public void OnCompleted(GraphResponse response)
        {
            var user = JsonConvert.DeserializeObject<FacebookUserObject>(response.RawResponse);
            // The profile asked for holds no picture: the user object gets an empty one, which the
            // sign-in request reads.
            user.Picture = new FacebookPicture { Data = new FacebookPicData() };
            _loginTcs?.TrySetResult(user);
        }
    }
}
