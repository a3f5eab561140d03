using PelraRio.Common.ViewModels.Login;
using Xamarin.Auth;

namespace LorveNex.Droid.Views.Fragments.Login
{
    /// <summary>
    /// The registration screen. OAuth is the authenticator of a web sign-in it started, which the
    /// redirect interceptor hands the returning page to.
    /// </summary>
    public class RegisterActivity : ActivityBase<RegisterViewModel>
    {
        public static OAuth2Authenticator OAuth { get; set; }
    }
}
