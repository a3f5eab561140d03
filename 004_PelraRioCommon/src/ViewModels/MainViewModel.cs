/*
 * Hosts the main tabbed screen after login. On creation it starts a timer, refreshes the
 * subscription and registers the push token. The timer fires after five seconds, then every
 * minute, and may show a feedback prompt or a premium upsell. On each appearance it consumes a
 * pending deep link, or else shows the what's-new page once per app version. Closing modal hosts
 * can reopen the gear screen; that handler is attached in ViewCreated and detached in ViewDestroy.
 */
using PelraRio.Common.AppStart;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Purchasing;
using PelraRio.Common.ViewModels.Trips;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelraRio.Common.ViewModels {
	public class MainViewModel : ViewModelBase {
		private readonly TimeSpan _popupTimerInterval = TimeSpan.FromMinutes(1);
		private readonly SubscriptionDataService _subscriptionDataService;
		private readonly INotificationService _notificationService;
		private Timer _popupTimer;
		/// <summary>
		/// Static, so the feedback prompt is offered at most once per process, even across new
		/// instances.
		/// </summary>
		private static bool _showedFeedbackRequest = false;

		private MvxAsyncCommand _showInitialViewModelsCommand;
		private MvxInteraction _appStoreReviewInteraction = new MvxInteraction();

		public IMvxInteraction AppStoreReviewInteraction => _appStoreReviewInteraction;

		public ProfileNavBarItemViewModel ProfileNavbarItemViewModel { get; } = new ProfileNavBarItemViewModel();

		/// <summary>
		/// When the bootstrapper was not started on the way here, it is started now and the case is
		/// logged as an exception.
		/// </summary>
		public MainViewModel(SubscriptionDataService subscriptionDataService, IZaldevanServiceBootstrapper zaldevanServiceBootstrapper, INotificationService notificationService) {
			_subscriptionDataService = subscriptionDataService ?? throw new ArgumentNullException(nameof(SubscriptionDataService));
			_notificationService = notificationService ?? throw new ArgumentNullException(nameof(INotificationService));
			if (!zaldevanServiceBootstrapper.IsStarted) {
				//See comment on App.OnStart for background behind this check
				zaldevanServiceBootstrapper.StartServices();
				LoggingService.LogException(new InitializationException("WARN: IZaldevanServiceBootstrapper not started by the time we got to MainViewModel. Restarting"));
			}
		}

		public override async void ViewCreated() {
			base.ViewCreated();
			_popupTimer = new Timer(PopupTimerElapsed);
			_popupTimer.Change(TimeSpan.FromSeconds(5), _popupTimerInterval);

			// Paired with the removal in ViewDestroy so the navigation service stops calling a
			// destroyed instance.
			NavigationService.DidChangePresentation += NavigationServiceChangedPresentation;

			// need to update the subscription status apon loading the main view model so that it is captured in app launch sequence
			await UpdateSubscriptionStatusAsync();

			try {
				string fcmToken = await _notificationService.GetFcmToken();
				if (!string.IsNullOrWhiteSpace(fcmToken)) {
					await ApiService.RegisterNotificationToken(fcmToken);
				}
			} catch (Exception) {
				//Silently discard: Firebase will handle the retry and this isn't worth alerting our users over.
			}
		}

		public override async void ViewAppearing() {
			base.ViewAppearing();
			
			// Runs on every appearing, so on Android the bottom bar is shown again each time this
			// screen returns.
			if (DeviceInfo.Platform == DevicePlatform.Android) {
				await ShowViewModelAsync<BottomNavBarViewModel>();
			}
		}

		public override void ViewDestroy(bool viewFinishing = true) {
			base.ViewDestroy(viewFinishing);

			NavigationService.DidChangePresentation -= NavigationServiceChangedPresentation;
		}

		public async override void ViewAppeared() {
			try {
				// The pending URL is cleared only after navigation succeeds; if navigation throws,
				// the catch logs it and the URL stays pending for the next appearance.
				if (!string.IsNullOrWhiteSpace(App.PendingUrlNavigation)) {
					ate("found pending URL " + App.PendingUrlNavigation);
					// Links the navigation service can route open in the app; any other link opens
					// in the embedded web view with auth added.
					if (await NavigationService.CanNavigate(App.PendingUrlNavigation)) {
						ate("navigating in-app");
						await NavigationService.Navigate(App.PendingUrlNavigation);
					} else {
						ate("opening webview");
						await NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(App.PendingUrlNavigation, true));
					}
					App.PendingUrlNavigation = null;
				} else {
					ate("no pending navigation");
					await ShowWhatsNewIfNecessary();
				}

			} catch(Exception e) {
				LoggingService.LogException(new MainViewException("Exception in ViewAppeared", e));
			}
		}

		private async void NavigationServiceChangedPresentation(object sender, ChangePresentationEventArgs e) {
			switch (e.Hint) {
				case CloseModalHostHint closeModalHostHint:
					GearBundle bundle = GetGearBundleForPresentation(closeModalHostHint.ViewModelToClose);
					if (bundle == null) return;
					await ShowViewModelAsync<GearViewModel, GearBundle>(bundle);
					break;
			}
		}

		/// <summary>
		/// Returns null, meaning no navigation, while _suppressPostRewardNavigation is set or for
		/// any other view model; kayak rewards give GearBundle(true, 2), rod-combo rewards
		/// GearBundle(true, 1).
		/// </summary>
		private GearBundle GetGearBundleForPresentation(IMvxViewModel viewModelToClose) {

			if (_suppressPostRewardNavigation) return null;

			if (viewModelToClose is IRewardsReturnsToKayaks) {
				return new GearBundle(true, 2);
			} else if (viewModelToClose is IRewardsReturnsToRodCombo) {
				return new GearBundle(true, 1);
			}
			return null;
		}

		/// <summary>
		/// Runs on a timer thread and moves its work to Task.Run. A flag that is missing or not a
		/// parseable bool counts as off. Feedback is skipped during a trip; when it is shown, the
		/// upsell waits for a later tick.
		/// </summary>
		private void PopupTimerElapsed(object state) {
			Task.Run(async () => {
				// Ask for feedback if we need to
				var appReviewFlagRequest = LocalDataService.GetSetting("App.ShouldRequestFeedback");
				if (appReviewFlagRequest.Success && bool.TryParse(appReviewFlagRequest.Payload, out bool shouldRequestFeedback)) {
					if (shouldRequestFeedback && !TripService.TripRunning && !_showedFeedbackRequest) {
						await RequestFeedback();
						return;
					}
				}

				// Show the premium upsell if we need to
				var presentUpsellFlagRequest = LocalDataService.GetSetting("App.ShouldPresentPremiumUpsell");
				if (presentUpsellFlagRequest.Success && bool.TryParse(presentUpsellFlagRequest.Payload, out bool shouldShowPopupAd)) {
					if (shouldShowPopupAd) {
						await NavigationService.Navigate<UpsellWebViewViewModel>();
						// Clearing the flag after navigating shows the upsell once until something
						// sets the flag again.
						LocalDataService.SaveSetting("App.ShouldPresentPremiumUpsell", false.ToString());
					}
				}
			});
		}

		/// <summary>
		/// Any answer but "No" to the second prompt, "Don't ask again" included, stores false so
		/// later processes stop asking; "No" leaves the setting, and only the static flag prevents
		/// a repeat in this process.
		/// </summary>
		private async Task RequestFeedback() {
			var choice = await ShowPrompt("How are we doing?", "Are you enjoying ZALDEVAN so far?", "Yes", "No");
			_showedFeedbackRequest = true;
			if (choice == "Yes") {
				var showAppStoreReview = await ShowPrompt("Leave a review?", "Reviews help us grow so we can build even more awesome features. Would you like to leave a review?", "Yes", "No", "Don't ask again");
				if (showAppStoreReview == "Yes") {
					_appStoreReviewInteraction.Raise();
				}
				if (showAppStoreReview != "No") {
					LocalDataService.SaveSetting("App.ShouldRequestFeedback", false.ToString());
				}
			} else {
				var giveFeedback = await ShowPrompt("Send feedback?", "We believe in constant improvement as anglers and approach ZALDEVAN the same way. Would you like to send us some feedback?", "Yes", "No", "Don't ask again");
				if (giveFeedback == "Yes") {
					this.InvokeWebUrl("https://helpdesk.example/servicedesk/customer/portal/1");
				}
				if (giveFeedback != "No") {
					LocalDataService.SaveSetting("App.ShouldRequestFeedback", false.ToString());
				}
			}
		}

		/// <summary>
		/// A failed settings read is logged and skipped; a failed or empty URL lookup saves
		/// nothing, so it is tried again on the next appearance. The version is saved only after
		/// navigating.
		/// </summary>
		private async Task ShowWhatsNewIfNecessary() {
			var version = DeviceSpecific.Version.ToString(3); //1.8.0.104 => 1.8.0
			var lastCheckedResult = LocalDataService.GetSetting("LastWhatsNewSeen");
			if (lastCheckedResult.Failure) {
				LoggingService.LogException(new MainViewException("Failed to check LastSeenWhatsNew: " + lastCheckedResult.FailureMessage));
				return;
			}

			if (lastCheckedResult.Payload != version) {
				//We never checked for new app version.
				var whatsNewUrlResult = await ApiService.GetWhatsNewUrl(version);
				if (whatsNewUrlResult.Failure || string.IsNullOrWhiteSpace(whatsNewUrlResult.Payload))
					return;

				var url = whatsNewUrlResult.Payload;
				await NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(url, false));
				LocalDataService.SaveSetting("LastWhatsNewSeen", version.ToString());
			}
		}

		private class MainViewException : Exception {
			public MainViewException(string message) : base(message) { }
			public MainViewException(string message, Exception innerException) : base(message, innerException) { }
		}

		/// <summary>
		/// Tab 2 is selected at start while a trip is running, tab 0 otherwise.
		/// </summary>
		public int InitialTabIndex {
			get => TripService.TripRunning ? 2 : 0;
		}

		public IMvxAsyncCommand ShowInitialViewModelsCommand {
			get => _showInitialViewModelsCommand ?? (_showInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels));
		}

		/// <summary>
		/// On iOS the five tab view models are navigated to at once and awaited together; elsewhere
		/// the command does nothing.
		/// </summary>
		private async Task ShowInitialViewModels() {
			if(DeviceInfo.Platform == DevicePlatform.iOS) {
				var tasks = new List<Task>() {
					NavigationService.Navigate<FeedViewModel>(),
					NavigationService.Navigate<GearViewModel>(),
					NavigationService.Navigate<FishMapViewModel>(),
					NavigationService.Navigate<LogbookViewModel>(),
					NavigationService.Navigate<LocalUserProfileViewModel>(),
				};

				await Task.WhenAll(tasks);
			}
		}

		/// <summary>
		/// Exceptions are logged and swallowed, so a failed refresh does not stop ViewCreated from
		/// registering the push token.
		/// </summary>
		async Task UpdateSubscriptionStatusAsync() {
			try {
				await _subscriptionDataService.GetSubscription();
			} catch (Exception e) {
				LoggingService.LogException(e, "MainViewModel failed to update subscription");
			}
		}

		/// <summary>
		/// Writes x to the console with a fixed prefix; traces the deep-link choices in
		/// ViewAppeared.
		/// </summary>
		internal static void ate(string x) => Console.WriteLine("anglrlog : " + x);
	}
}
