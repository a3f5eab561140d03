/*
 * Opens the web page named in the navigation bundle, first adding the logged-in user's token, user
 * id and menu=false to its query when the bundle asks for auth, then passes the URL to the view
 * through the load interaction.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.Common.ViewModels {
	public class EmbeddedWebViewViewModel : EmbeddedWebViewBaseViewModel, IMvxViewModel<EmbeddedWebViewBundle> {
		string _initialUrl;
		bool _addZaldevanAuth;

		//MvvmCross calls this method for us
		public void Prepare(EmbeddedWebViewBundle bundle) {
			_initialUrl = bundle.Url;
			_addZaldevanAuth = bundle.AddZaldevanAuth;
		}

		public override void ViewAppeared() {
			base.ViewAppeared();
			if(!string.IsNullOrWhiteSpace(_initialUrl)) {
				// Pairs split on the first '=' only, a pair without '=' keeps an empty value, and
				// a repeated key keeps its last value; token, userId and menu always overwrite
				// incoming ones, so "?b=1&token=old" ends with b=1 plus the new token, userId and
				// menu=false. Any fragment is dropped. The rebuilt URL is stored back in
				// _initialUrl, so a later appearance parses it again and only replaces the same
				// three keys.
				if(LoginManager.UserIsLoggedIn && _addZaldevanAuth) {
					var uri = new Uri(_initialUrl);

					var baseUrl = uri.GetLeftPart(UriPartial.Path); //URI without the query string
					var queryString = uri.Query; //Query string param alone (starts with ?)
					var queryParams = new Dictionary<string, string>();

					if(!string.IsNullOrWhiteSpace(queryString)) {
						var queryPairs = queryString.TrimStart('?').Split('&');
						foreach(var pair in queryPairs) {
							var keyAndValue = pair.Split(new[] { '=' }, 2);
							queryParams[keyAndValue[0]] = keyAndValue.Length > 1 ? keyAndValue[1] : string.Empty;
						}
					}
					queryParams["token"] = LoginManager.LoginToken;
					queryParams["userId"] = LoginManager.UserId;
					queryParams["menu"] = "false";

					var rehydratedQueryString = "?" + string.Join("&", queryParams.Select(kvp => kvp.Key + "=" + kvp.Value));
					_initialUrl = baseUrl + rehydratedQueryString;
				}
				
				//Safe to pass to webview
				_loadUrlInteraction.Raise(new LoadUrlInteraction(_initialUrl, true));
			}
		}
	}
}
