/*
 * Decides the first screen once the start view appears. A user who is not logged in is logged out
 * and sent to the initial login screen. Otherwise the stored cover photo and profile picture are
 * registered with the image sync service and the background services start. The user then goes to
 * profile completion or to the main screen. Before the main screen, a resumed trip is recorded as
 * a time-track event, or, with no trip running, the selected gage is cleared.
 */
using JalvoTro.Shared;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Domain;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using Plugin.Connectivity;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels {
	public class AppStartViewModel : MvxViewModel {
		readonly IMvxNavigationService _navigationService;
		readonly IZaldevanServiceBootstrapper _bootstrapper;
		readonly TripService _tripService;
		readonly TripDataService _tripDataService;
		readonly IUsgsGageService _usgsGageService;
		readonly ImageSyncService _imageSyncService;

		public AppStartViewModel(IMvxNavigationService navigationService, IZaldevanServiceBootstrapper bootstrapper, TripService tripService, TripDataService tripDataService, IUsgsGageService usgsGageService, ImageSyncService imageSyncService) {
			_navigationService = navigationService ?? throw new ArgumentNullException(nameof(IMvxNavigationService));
			_bootstrapper = bootstrapper ?? throw new ArgumentNullException(nameof(IZaldevanServiceBootstrapper));
			_tripService = tripService ?? throw new ArgumentNullException(nameof(TripService));
			_tripDataService = tripDataService ?? throw new ArgumentNullException(nameof(TripDataService));
			_usgsGageService = usgsGageService ?? throw new ArgumentNullException(nameof(IUsgsGageService));
			_imageSyncService = imageSyncService ?? throw new ArgumentNullException(nameof(imageSyncService));
		}

		public async override void ViewAppeared() {
			base.ViewAppeared();
			// Only logged-in users get their media files registered; the other branch returns
			// before any service is started.
			if (LoginManager.UserIsLoggedIn) {
				if (!string.IsNullOrWhiteSpace(LoginManager.CoverPhoto)) {
					_imageSyncService.AddExpectedUserMediaFile(LoginManager.CoverPhoto);
				}

				if (!string.IsNullOrWhiteSpace(LoginManager.ProfilePicture)) {
					_imageSyncService.AddExpectedUserMediaFile(LoginManager.ProfilePicture);
				}
			}
			else {
				LoginManager.Logout();
				await _navigationService.Navigate<InitialLoginViewModel>();
				return;
			}
			
			// Services start before the profile check, so they are running even when the user is
			// sent to complete the profile; MainViewModel checks IsStarted and starts them itself
			// if this step did not run.
			_bootstrapper.StartServices();
			if (LoginManager.ProfilePageNeedsToShow) {
				await _navigationService.Navigate<CompleteUserProfileViewModel>();
				return;
			}
			// A trip still running from an earlier session gets a time-track entry; a null TripId
			// becomes 0 through GetValueOrDefault.
			if (_tripService.TripRunning) {
				LogTripTimeTrackingEventForResumedTrip(_tripService.TripId.GetValueOrDefault());
			}
			else {
				_usgsGageService.ClearGage();
			}
			LoggingService.SetUserInfo(LoginManager.UserId, LoginManager.UserEmail, LoginManager.UserHandle);
			LoggingService.LogEvent("AutoLogin");
			await _navigationService.Navigate<MainViewModel>();
		}

		/// <summary>
		/// Builds one TripTimeTrack for the resumed trip. The event type depends on whether the
		/// crash reporter saw a crash in the last session, and ConnectionType is the name of the
		/// first reported connection type, or "None" when that list is empty.
		/// </summary>
		private async Task LogTripTimeTrackingEventForResumedTrip(int tripId) {
			bool didCrash = await Crashes.HasCrashedInLastSessionAsync();
			_tripDataService.SaveTripTimeTrack(
			  new TripTimeTrack() {
				  TripId = tripId,
				  TripEventType = didCrash ? TripTimeTrackType.AppStartInTripAfterCrash : TripTimeTrackType.APPSTARTEDWITHACTIVETRIP,
				  EventTime = DateTimeOffset.Now,
				  IsConnected = Plugin.Connectivity.CrossConnectivity.Current.IsConnected,
				  ConnectionType = Plugin.Connectivity.CrossConnectivity.Current.ConnectionTypes.Any() 
					? Plugin.Connectivity.CrossConnectivity.Current.ConnectionTypes.FirstOrDefault().ToString() 
					: "None"
			  }
			);
		}
	}
}
