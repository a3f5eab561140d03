// Stand-in for the Facebook Android SDK (Xamarin.Facebook, Xamarin.Facebook.Login): plain. The login manager
// keeps the callback and the permissions last asked for; no Facebook app answers, so no result is reported.
using System.Collections.Generic;
using Android.App;
using Android.Content;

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
            public bool OnActivityResult(int requestCode, int resultCode, Intent data) => false;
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

        public void LogInWithReadPermissions(Activity activity, IEnumerable<string> permissions) => RequestedPermissions = permissions;
    }
}
