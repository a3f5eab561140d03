/*
 * Start screen for logged-out users. LoginCommand opens the login screen. On appearing, a pending
 * deep link is opened in a web view, without auth, when it points at a page that works without
 * login.
 */
using PelraRio.Common.AppStart;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.Login;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelraRio.Common.ViewModels {
	public class InitialLoginViewModel : ViewModelBase {

		public static readonly string[] LoggedOutEndpoints = { "resetpassword", "forgotpassword" };

		/// <summary>
		/// A new command is built on every get, so two reads return different instances.
		/// </summary>
		public IMvxAsyncCommand LoginCommand {
			get => new MvxAsyncCommand(async () => {
				await ShowViewModelAsync<LoginViewModel>();
			});
		}

		public override void ViewAppeared() {
			base.ViewAppeared();
			if (!string.IsNullOrWhiteSpace(App.PendingUrlNavigation)) {
				var pendingUri = new Uri(App.PendingUrlNavigation);
				// Matching is exact on the last path segment: a path ending in /resetpassword
				// matches, but /resetpassword/ gives "resetpassword/" and does not. An unmatched
				// link stays pending.
				var lastSegment = pendingUri.Segments.Last();

				if (LoggedOutEndpoints.Contains(lastSegment)) {
					//Don't need to wait for this UI operation to complete
					#pragma warning disable 4014
					NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(App.PendingUrlNavigation, false));
					#pragma warning restore 4014
					App.PendingUrlNavigation = null;
				}
			}
		}
	}
}
