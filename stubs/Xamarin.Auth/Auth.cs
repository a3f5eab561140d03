// Stand-in for Xamarin.Auth (OAuth sign-in): there is no browser or identity provider here. The presenter
// keeps the authenticator whose sign-in page is open; it raises Completed or Error only when the app hands
// it the provider's redirect through OnPageLoading; the account then holds the redirect's parameters. A
// request made with that account is answered with them (its token left out), as the provider's profile of
// the account it confirmed; a request without an account fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account(string username = null, IDictionary<string, string> properties = null)
        {
            Username = username;
            Properties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
        }

        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) => Account = account;

        public Account Account { get; }
        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message) => Message = message;

        public string Message { get; }
    }

    public class OAuth2Authenticator
    {
        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl,
            Func<IDictionary<string, string>, Task<string>> getUsernameAsync, bool isUsingNativeUI)
            : this(clientId, null, scope, authorizeUrl, redirectUrl, null, getUsernameAsync, isUsingNativeUI)
        {
        }

        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, Func<IDictionary<string, string>, Task<string>> getUsernameAsync, bool isUsingNativeUI)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            Scope = scope;
            AuthorizeUrl = authorizeUrl;
            RedirectUrl = redirectUrl;
            AccessTokenUrl = accessTokenUrl;
            IsUsingNativeUI = isUsingNativeUI;
        }

        public string ClientId { get; }
        public string ClientSecret { get; }
        public string Scope { get; }
        public Uri AuthorizeUrl { get; }
        public Uri RedirectUrl { get; }
        public Uri AccessTokenUrl { get; }
        public bool IsUsingNativeUI { get; }
        public bool ShowErrors { get; set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        /// <summary>
        /// The host hands over the provider's redirect: an "error" parameter raises Error, anything else
        /// raises Completed with an account holding the redirect's query and fragment parameters.
        /// </summary>
        public void OnPageLoading(Uri url)
        {
            var parameters = new Dictionary<string, string>();
            foreach (var part in new[] { url.Query, url.Fragment })
            {
                foreach (var pair in part.TrimStart('?', '#').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split(new[] { '=' }, 2);
                    parameters[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
                }
            }

            if (Presenters.OAuthLoginPresenter.Pending == this)
                Presenters.OAuthLoginPresenter.Pending = null;
            if (parameters.TryGetValue("error", out var error))
                Error?.Invoke(this, new AuthenticatorErrorEventArgs(error));
            else
                Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(new Account(null, parameters)));
        }
    }

    public class Response
    {
        private readonly string _text;

        public Response(string text) => _text = text;

        public string GetResponseText() => _text;
    }

    public class OAuth2Request
    {
        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
        {
            Method = method;
            Url = url;
            Parameters = parameters;
            Account = account;
        }

        public string Method { get; }
        public Uri Url { get; }
        public IDictionary<string, string> Parameters { get; }
        public Account Account { get; }

        public Task<Response> GetResponseAsync()
        {
            if (Account == null)
                return Task.FromException<Response>(new InvalidOperationException($"No identity provider is reachable for {Url}."));
            var fields = Account.Properties.Where(p => p.Key != "access_token").Select(p => $"{Quote(p.Key)}:{Quote(p.Value)}");
            return Task.FromResult(new Response("{" + string.Join(",", fields) + "}"));
        }

        static string Quote(string text) => "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        /// <summary>The authenticator whose sign-in page is open, until the provider's redirect reaches it.</summary>
        public static OAuth2Authenticator Pending { get; internal set; }

        /// <summary>No browser here: the page stays open (Pending) until the provider's redirect is handed to OnPageLoading.</summary>
        public void Login(OAuth2Authenticator authenticator) => Pending = authenticator;
    }
}
