using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using LorveNex.Droid.Views.Fragments.Login;
using Xamarin.Auth.Presenters;
using FacebookLogin = Xamarin.Facebook.Login.LoginManager;

namespace LorveNex.Example
{
    /// <summary>
    /// `signin &lt;id&gt; &lt;email&gt; &lt;name...&gt;`: the user plays the sign-in provider and answers the pending request
    /// with the account the provider confirms. The answer goes back the way the provider's answer reaches the app: the
    /// Facebook login screen's result to its activity, the OAuth provider's redirect to the app's redirect activity. An
    /// answer without an id is refused, as the provider refuses it. (The Apple ID request has no handler in the head.)
    /// </summary>
    public sealed partial class AppHost
    {
        public async Task SignIn(string answer)
        {
            var words = (answer ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string id = words.ElementAtOrDefault(0), email = words.ElementAtOrDefault(1);
            string first = words.ElementAtOrDefault(2), last = words.Length > 3 ? string.Join(" ", words.Skip(3)) : null;
            var activity = Presenter.CurrentActivity;
            if (activity?.StartedForResult != null && activity.StartedForResult.GetParcelableExtra(Intent.ExtraIntent) == null)
                activity.FinishStartedActivity(id == null ? Result.Canceled : Result.Ok,
                    id == null ? null : new Intent((string)null).PutExtra(FacebookLogin.ExtraUserId, id).PutExtra("email", email).PutExtra("first_name", first).PutExtra("last_name", last));
            else if (OAuthLoginPresenter.Pending is var authenticator && authenticator != null)
            {
                var answered = id == null ? "error=access_denied"
                    : string.Join("&", new[] { ("access_token", id), ("id", id), ("email", email), ("name", string.Join(" ", words.Skip(2))), ("given_name", first), ("family_name", last) }
                        .Where(p => !string.IsNullOrEmpty(p.Item2)).Select(p => p.Item1 + "=" + Uri.EscapeDataString(p.Item2)));
                // Android starts the app's activity that takes the provider's redirect.
                var redirect = new CustomGoogleFilter.CustomUrlSchemeInterceptorActivity { Intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse($"{authenticator.RedirectUrl}/oauth2redirect#{answered}")) };
                Create(redirect);
            }
            else
                throw new InvalidOperationException("no sign-in is waiting for an answer");
            await Settle(null);
        }
    }
}
