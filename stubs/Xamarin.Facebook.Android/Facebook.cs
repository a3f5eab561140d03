// Stand-in for the Facebook Android SDK (Xamarin.Facebook, Xamarin.Facebook.Login): plain. The login manager
// keeps the callback and the permissions last asked for, and starts its login screen for a result from the
// activity given; no Facebook app is here, so the screen's answer is the user's (the host finishes it) and holds
// the confirmed account's profile fields under their Graph API names. The result reaches the callback manager
// through the activity's OnActivityResult: a confirmed account's id gives the callback a login result with a
// token for it; a cancelled screen, or one answered without an id, cancels. A Graph request for the token's user
// ("me?fields=...") answers the fields asked for that the account has, as JSON.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Newtonsoft.Json.Linq;

namespace Xamarin.Facebook
{
    public interface ICallbackManager
    {
        /// <summary>True when the result was a Facebook login's; none is pending here.</summary>
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();

        class CallbackManager : ICallbackManager
        {
            public bool OnActivityResult(int requestCode, int resultCode, Intent data)
            {
                var callback = Login.LoginManager.Instance.Callback;
                if (requestCode != Login.LoginManager.RequestCode || callback == null)
                    return false;
                var id = data?.GetStringExtra(Login.LoginManager.ExtraUserId);
                if (resultCode == (int)Result.Ok && !string.IsNullOrWhiteSpace(id))
                    callback.OnSuccess(new Login.LoginResult { AccessToken = new AccessToken { UserId = id, Account = data } });
                else
                    callback.OnCancel();
                return true;
            }
        }
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public class FacebookException : Java.Lang.Exception
    {
        public FacebookException(string message) : base(message) { }
    }

    public class AccessToken : Java.Lang.Object
    {
        public string UserId { get; set; }

        /// <summary>The login screen's answer: the account's profile, field by field.</summary>
        internal Intent Account { get; set; }
    }

    public class GraphResponse : Java.Lang.Object
    {
        public string RawResponse { get; internal set; }
    }

    public class GraphRequest : Java.Lang.Object
    {
        readonly AccessToken accessToken;
        readonly string graphPath;
        readonly ICallback callback;

        GraphRequest(AccessToken accessToken, string graphPath, ICallback callback)
        {
            this.accessToken = accessToken;
            this.graphPath = graphPath;
            this.callback = callback;
        }

        public interface ICallback
        {
            void OnCompleted(GraphResponse response);
        }

        public static GraphRequest NewGraphPathRequest(AccessToken accessToken, string graphPath, ICallback callback)
            => new GraphRequest(accessToken, graphPath, callback);

        /// <summary>Answers the callback with the token's user's fields the path asks for (the user's id alone if none).</summary>
        public void ExecuteAsync()
        {
            var fields = graphPath.Split('?').Skip(1).SelectMany(q => q.Split('&')).Where(p => p.StartsWith("fields="))
                .SelectMany(p => p.Substring("fields=".Length).Split(',')).DefaultIfEmpty("id");
            var user = new JObject();
            foreach (var field in fields)
                if (accessToken?.Account?.GetStringExtra(field) is string value)
                    user[field] = value;
            callback?.OnCompleted(new GraphResponse { RawResponse = user.ToString() });
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public AccessToken AccessToken { get; set; }
    }

    public class LoginManager
    {
        public static LoginManager Instance { get; } = new LoginManager();

        public IFacebookCallback Callback { get; private set; }

        public IEnumerable<string> RequestedPermissions { get; private set; }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) => Callback = callback;

        /// <summary>The request code of the login screen, and the extra of its answer that holds the account's id.</summary>
        public const int RequestCode = 0xFB;
        public const string ExtraUserId = "id";

        public void LogInWithReadPermissions(Activity activity, IEnumerable<string> permissions)
        {
            RequestedPermissions = permissions;
            activity.StartActivityForResult(new Intent("Facebook login: " + string.Join(", ", permissions)), RequestCode);
        }
    }
}
