/*
 * Drives the screen that starts a new fishing trip or edits an existing one, depending on which
 * Prepare overload navigation calls. In new-trip mode it gathers name, mode, method, privacy,
 * participants, kayak, water gage, body of water and notes, then asks for background location
 * access and passes everything to TripService.StartTrip. In edit mode it loads a stored or running
 * trip into the same fields, tracks which selectors differ from the stored values, and writes
 * changes back through the trip data service when saving. Device tiles, the GPS accuracy banner
 * and Bluetooth checks are refreshed across Initialize, ViewAppearing and ViewAppeared. Navigation
 * events are subscribed while the view is visible and removed when it disappears.
 */
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;

using PelraRio.Common.Extensions;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.Domain.Geography;
using PelraRio.Domain.UserGear;

using Microsoft.AppCenter.Crashes;

using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;

using Nito.AsyncEx;

using Newtonsoft.Json;

using Plugin.Permissions.Abstractions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MoreLinq;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    /// <summary>
    /// One class serves both flows, so it returns a StartTripResult when starting and an
    /// EditTripResult when editing; IsEditTrip, set by the matching Prepare overload, decides which
    /// one every path uses.
    /// </summary>
    public class StartTripViewModel :
		ViewModelBase,
		IMvxViewModelResult<StartTripResult>,
		IMvxViewModel<EditTripParams, EditTripResult>, IMvxViewModelResult<EditTripResult>, IHasModeMethodPrivacySelectors
	{
        /// <summary>
        /// Holds the selected rig, tackle and vessel shared with other screens; the gear command
        /// and StartTrip write to it and GearDisplayText reads its AllGearString.
        /// </summary>
        private readonly PelraRio.Common.ServiceDefinition.Gear.CurrentGearService _currentGearService;
		private readonly IDevicesService _devicesService;
		private readonly IUsgsGageService _usgsGageService;
		private readonly UserVesselDataService _userVesselDataService;
		private readonly IBadgesService _badgesService;
		private readonly IRalvitorService _ralvitorService;
        private readonly TripDataService _tripDataService;

		protected UserVessel[] _userVessels;

		/// <summary>
		/// Resolved from the IoC container at construction rather than injected; it is only used to
		/// enrich participant profiles in edit mode.
		/// </summary>
		private readonly FriendsDataService _friendsDataService = Mvx.IoCProvider.Resolve<FriendsDataService>();

		/// <summary>
		/// Accuracy thresholds for GetLocationAccuracyUI: a reading below 30 counts as strong,
		/// below 100 as average, anything else or a missing reading as weak.
		/// </summary>
		private const double _highAccuracyCutoff = 30.0;
		private const double _mediumAccuracyCutoff = 100.0;

		/// <summary>
		/// Subscribed in ViewAppeared and unsubscribed in ViewDisappeared, both only for new trips,
		/// so device status messages refresh the device tiles only while a new-trip screen is
		/// visible.
		/// </summary>
		private readonly MessageListener<DeviceStatusMessage> _refreshDevicesListener =
			new MessageListener<DeviceStatusMessage>();

		/// <summary>
		/// True from the parameterless Prepare until the first ViewAppeared finishes, so only that
		/// first appearance may pop up Bluetooth dialogs; the edit Prepare never sets it.
		/// </summary>
		private bool _appearedFirstTime;
		/// <summary>
		/// The trip being edited; it is assigned only by Prepare(EditTripParams) and stays null for
		/// new trips, so edit-only code must check IsEditTrip first.
		/// </summary>
		private Domain.Trip _trip;

		/// <summary>
		/// Starts false, becomes false again when a Show navigation begins and true after any
		/// close, which limits the device tutorial to times this screen is back on top.
		/// </summary>
		private bool _isTopViewModel;

		private string _locationAccuracyText;

		public string LocationAccuracyText
		{
			get => this._locationAccuracyText;
			set => this.SetProperty(ref this._locationAccuracyText, value);
		}

		private System.Drawing.Color _locationAccuracyBackgroundColor;

		public System.Drawing.Color LocationAccuracyBackgroundColor
		{
			get => this._locationAccuracyBackgroundColor;
			set => this.SetProperty(ref this._locationAccuracyBackgroundColor, value);
		}

		private readonly MvxInteraction<NameTheTrip> _interactionTripName = new MvxInteraction<NameTheTrip>();
		public IMvxInteraction<NameTheTrip> InteractionTripName => this._interactionTripName;

		private readonly MvxInteraction _bluetoothDisabledInteraction = new MvxInteraction();
		public IMvxInteraction BluetoothDisabledInteraction => this._bluetoothDisabledInteraction;

		private readonly MvxInteraction _bluetoothUnauthorizedInteraction = new MvxInteraction();
		public IMvxInteraction BluetoothUnauthorizedInteraction => this._bluetoothUnauthorizedInteraction;

		/// <summary>
		/// Edit-mode dirty check used by CloseAsync, true if any selector flag is set or the name
		/// or notes differ from the stored trip. An empty Notes string counts as null, so a trip
		/// with null notes whose notes box is empty compares equal (string.Compare(null, null) is
		/// 0) and does not prompt.
		/// </summary>
		private bool _fieldsChanged =>
			ModeSelectionViewModel.IsTripModeChanged
			|| MethodSelectionViewModel.IsTripMethodChanged
			|| PrivacySelectionViewModel.IsTripPrivacyChanged
			|| FishingWithSelectionViewModel.IsFishingWithChanged
			|| _trip.Name != this.TripName
			|| string.Compare(_trip.Notes, this.Notes == "" ? null : this.Notes) != 0;

		private JalvoTro.Shared.Enums.Permissions _permissions = JalvoTro.Shared.Enums.Permissions.Private;

		public JalvoTro.Shared.Enums.Permissions Permissions
		{
			get => this._permissions;
			set => this.SetProperty(ref this._permissions, value);
		}

		private string _gearDisplayText;

		public string GearDisplayText
		{
			get => this._gearDisplayText;
			set => this.SetProperty(ref this._gearDisplayText, value);
		}

		/// <summary>
		/// Each selector child is created once with the view model; the flags _fieldsChanged reads
		/// on them are set by the change handlers wired in Initialize.
		/// </summary>
		public ModeSelectionViewModel ModeSelectionViewModel { get; } = new ModeSelectionViewModel(false);

        public MethodSelectionViewModel MethodSelectionViewModel { get;  } = new MethodSelectionViewModel();

		public PrivacySelectionViewModel PrivacySelectionViewModel { get; } = new PrivacySelectionViewModel(true);

		public FishingWithSelectionViewModel FishingWithSelectionViewModel { get; } = new FishingWithSelectionViewModel();

		private bool _isEditTrip;

		/// <summary>
		/// Both titles are computed, so the IsEditTrip setter must raise their change notifications
		/// for bound views to update.
		/// </summary>
		public string Title => this.IsEditTrip ? "Edit Trip" : "Start Trip";
		public string ButtonTitle => this.IsEditTrip ? "Save" : "Start Trip";

		public bool IsEditTrip
		{
			get => this._isEditTrip;
			set
			{
				this.SetProperty(ref this._isEditTrip, value);
				this.RaisePropertyChanged(() => this.Title);
				this.RaisePropertyChanged(() => this.ButtonTitle);
			}
		}

		private bool _canDeleteTrip;

		public bool CanDeleteTrip
		{
			get => _canDeleteTrip;
			set
			{
				this.SetProperty(ref this._canDeleteTrip, value);
			}
		}

		private string _tripName;

		public string TripName
		{
			get => this._tripName;
			set => this.SetProperty(ref this._tripName, value);
		}

		private BodyOfWaterItemModel _selectedBodyOfWater;

		/// <summary>
		/// Private, so it can only change through SelectBodyOfWaterCommand or the edit Prepare; the
		/// setter raises the two bound properties derived from it.
		/// </summary>
		private BodyOfWaterItemModel SelectedBodyOfWater
		{
			get => _selectedBodyOfWater;
			set
			{
				SetProperty(ref this._selectedBodyOfWater, value);
				RaisePropertyChanged(() => BodyOfWaterDisplayName);
				RaisePropertyChanged(() => IsBodyOfWaterSelected);
			}
		}

		public string BodyOfWaterDisplayName => SelectedBodyOfWater?.Name ?? string.Empty;

		/// <summary>
		/// A name-only body of water with no Id still counts as selected, because only the display
		/// name is checked.
		/// </summary>
		public bool IsBodyOfWaterSelected => !string.IsNullOrWhiteSpace(this.BodyOfWaterDisplayName);

		private string _waterGageStationName;

		public string WaterGageStationName
		{
			get => this._waterGageStationName;
			set => this.SetProperty(ref this._waterGageStationName, value);
		}

		private string _waterGageDisplayName;

		public string WaterGageDisplayName
		{
			get => this._waterGageDisplayName;
			set
			{
				this.SetProperty(ref this._waterGageDisplayName, value);
				this.RaisePropertyChanged(() => this.IsWaterGageSelected);
			}
		}

		public bool IsWaterGageSelected => !string.IsNullOrWhiteSpace(this.WaterGageDisplayName);

		private bool _showVesselSelectionOptions;

		public bool ShowVesselSelectionOptions
		{
			get => this._showVesselSelectionOptions;
			set => this.SetProperty(ref this._showVesselSelectionOptions, value);
		}

		private bool _showAddKayakButton;

		public bool ShowAddKayakButton
		{
			get => this._showAddKayakButton;
			set => this.SetProperty(ref this._showAddKayakButton, value);
		}

		private bool _startTripButtonEnabled = true;

		public bool StartTripButtonEnabled
		{
			get => this._startTripButtonEnabled;
			set => this.SetProperty(ref this._startTripButtonEnabled, value);
		}

		private bool _isLocationAccuracyVisible = true;

		public bool IsLocationAccuracyVisible
		{
			get => this._isLocationAccuracyVisible;
			set => this.SetProperty(ref this._isLocationAccuracyVisible, value);
		}

		private bool _isGoLiveVisible = true;

		public bool IsGoLiveVisible
		{
			get => this._isGoLiveVisible;
			set => this.SetProperty(ref this._isGoLiveVisible, value);
		}

		/// <summary>
		/// Filled by LoadKayaks for new trips; this collection is separate from the
		/// UserKayakItemViewModel list that edit mode builds for kayak lookup.
		/// </summary>
		private MvxObservableCollection<StartTripVesselItemViewModel> _kayakItemViewModels = new MvxObservableCollection<StartTripVesselItemViewModel>();
		public MvxObservableCollection<StartTripVesselItemViewModel> KayakItemViewModels
		{
			get => this._kayakItemViewModels;
			set => this.SetProperty(ref this._kayakItemViewModels, value);
		}

		private MvxObservableCollection<ConnectedDeviceItemViewModel> _connectedDeviceItemViewModels =
			new MvxObservableCollection<ConnectedDeviceItemViewModel>();
		public MvxObservableCollection<ConnectedDeviceItemViewModel> ConnectedDeviceItemViewModels
		{
			get => this._connectedDeviceItemViewModels;
			set => this.SetProperty(ref this._connectedDeviceItemViewModels, value);
		}

		private string _connectedDevicesDisplayText;

		public string ConnectedDevicesDisplayText
		{
			get => this._connectedDevicesDisplayText;
			set => this.SetProperty(ref this._connectedDevicesDisplayText, value);
		}

		private string _Notes;

		public string Notes
		{
			get => this._Notes;
			set => this.SetProperty(ref this._Notes, value);
		}

		/// <summary>
		/// Defaults to on; the edit Prepare hides the toggle, and its value is only passed on when
		/// a new trip starts.
		/// </summary>
		private bool _goLive = true;
		public bool GoLive
		{
			get => this._goLive;
			set
			{
				this.SetProperty(ref this._goLive, value);
				this.RaisePropertyChanged(() => this.LiveIconColor);
			}
		}

		private UserKayakItemViewModel _selectedUserKayakItemViewModel;

		public UserKayakItemViewModel SelectedUserKayakItemViewModel
		{
			get => _selectedUserKayakItemViewModel;
			set => SetProperty(ref this._selectedUserKayakItemViewModel, value);
		}

		/// <summary>
		/// Derived from GoLive, which is why the GoLive setter raises this property too.
		/// </summary>
		public System.Drawing.Color LiveIconColor => GoLive ? ColorPalette.LiveColor : System.Drawing.Color.Red;

		/// <summary>
		/// Each read of an expression-bodied command property builds a new command object; the
		/// interaction's callback writes the entered text straight into TripName.
		/// </summary>
		public IMvxCommand RequestTripNameCommand =>
			new MvxCommand(() =>
			{
				var action = new NameTheTrip("Trip name", "Please enter a trip name.", "Best trip ever")
				{
					Callback = (string name) =>
					{
						this.TripName = name;
					}
				};

				this._interactionTripName.Raise(action);
			});

		/// <summary>
		/// Deletion only runs when the answer string equals the "Delete" button label; the true in
		/// EditTripResult marks the delete path, while saves and plain closes pass false.
		/// </summary>
		public IMvxCommand DeleteTripCommand =>
			new MvxCommand(() =>
			{
				var promptAction = new PromptAction("Are you sure?", "Do you want to delete this Trip?", "Keep Trip", "Delete", (answer) =>
				{
					if (answer == "Delete")
					{
						var result = this.TripDataService.DeleteTrip(_trip);
						if (result.Success)
						{
							this.NavigationService.Close(this, new EditTripResult(true));
						}
						else
						{
							this.InvokeShowMessage("Error", "Unable to delete this Trip");
							LoggingService.LogServiceResult(result, "Error deleting trip in EditTripViewModel");
						}
					}
				});

				this._promptInteraction.Raise(promptAction);
			});

		/// <summary>
		/// The picker opens with the current rig and tackle ids; a null result means nothing was
		/// chosen and the current gear stays as it was.
		/// </summary>
		public IMvxAsyncCommand SelectGearCommand => new MvxAsyncCommand(async () =>
		{
			var bundle = new SelectGearNavigationBundle(_currentGearService.UserRigId, _currentGearService.UserLureId, _currentGearService.UserBaitId, _currentGearService.UserFlyId);
			var result = await this.ShowViewModelForResult<SelectGearViewModel, SelectGearNavigationBundle, SelectGearResult>(bundle);
			if (result != null)
			{
				// The rig is handled on its own, while tackle keeps at most one item, checked in
				// the order lure, bait, fly, and is cleared when the result holds none of them.
				if (result.UserRig != null)
				{
					_currentGearService.SelectRig(result.UserRig.Id.Value, result.UserRig.GetDisplayName());
				}
				else
				{
					_currentGearService.ClearRodCombo();
				}
				if (result.UserLure != null)
				{
					_currentGearService.SelectLure(result.UserLure.Id.Value, result.UserLure.GetDisplayName());
				}
				else
				if (result.UserBait != null)
				{
					_currentGearService.SelectBait(result.UserBait.Id.Value, result.UserBait.GetDisplayName());
				}
				else
				if (result.UserFly != null)
				{
					_currentGearService.SelectFly(result.UserFly.Id.Value, result.UserFly.GetDisplayName());
				}
				else
				{
					_currentGearService.ClearTackle();
				}

				// Re-read from the gear service so the label reflects what was just stored.
				this.GearDisplayText = _currentGearService.AllGearString;
			}
		});

		/// <summary>
		/// Edit mode writes the form back into _trip and saves it; new-trip mode hands over to
		/// StartTrip, which manages its own button state.
		/// </summary>
		public IMvxAsyncCommand SaveTripCommand => new MvxAsyncCommand(async () =>
		{
			if (IsEditTrip)
            {
				_trip.TripMode = this.ModeSelectionViewModel.SelectedTripMode;
				if (this.MethodSelectionViewModel.IsTripMethodSelected)
				{ 
					// The stored trip keeps at most one method, matching the single-method
					// comparison in the method-change handler.
					_trip.TripMethods = new[] { MethodSelectionViewModel.SelectedTripMethod };
				}
				else
                {
					_trip.TripMethods = new Method[] { };
				}
				_trip.Permissions = PrivacySelectionViewModel.SelectedPermission.Value;

				// A failure to store the kayak shows an error but does not stop the rest of the
				// save.
				var kayakResult = WaypointDataService.SetCurrentKayak(_trip.Id.Value, (int?)SelectedUserKayakItemViewModel?.LocalId);
				if (kayakResult.Failure)
				{
					InvokeShowMessage("Error", "Unable to edit this Trip");
					LoggingService.LogServiceResult(kayakResult, "Error Setting Kayak in TripDetailsViewModel");
				}

				_trip.Notes = Notes;
				_trip.Name = TripName;
				// The participant ids leave out the last entry of the selector's list, the same
				// projection StartTrip uses.
				_trip.Participants = FishingWithSelectionViewModel.Participants.Select(p => p.UserId).SkipLast(1).ToArray();

				if (SelectedBodyOfWater == null)
                {
					_trip.BodyOfWater = null;
				}
				else
                {
					// The body of water is stored first, then the trip keeps a reference with only
					// its Id and Name.
					TripService.SaveBodyOfWaterIfNeeded(SelectedBodyOfWater);

					_trip.BodyOfWater = new Domain.Geography.BodyOfWater
					{
						Id = SelectedBodyOfWater.Id,
						Name = SelectedBodyOfWater.Name
					};
				}

				var editTrip = _tripDataService.SaveTrip(_trip);
				if (editTrip.Success)
				{
					// The screen closes only after a successful save; on failure it stays open so
					// the user can retry.
					await this.NavigationService.Close(this, new EditTripResult(false));
				}
				else
				{
					InvokeShowMessage("Error", "Unable to edit this Trip");
					LoggingService.LogServiceResult(editTrip, "Error editing trip in TripDetailsViewModel");
				}
			}
			else
			{
				await this.StartTrip();
			}
		});

		/// <summary>
		/// Called from SaveTripCommand for new trips; the button is disabled for the whole run and
		/// re-enabled by the finally block on every exit, including the early return.
		/// </summary>
		public async Task StartTrip()
		{
			this.StartTripButtonEnabled = false;
			try
			{
				// Permission stays Denied unless "always" location is already granted or the user
				// accepts the explanation and then grants it; the trip starts either way, with the
				// result passed on as a flag.
				var locationAlwaysGranted = await PelraRio.Common.Services.Device.PermissionsHelper.PermissionIsGranted(Permission.LocationAlways);
				PermissionStatus permissionStatus = PermissionStatus.Denied;
				if (locationAlwaysGranted)
                {
					permissionStatus = PermissionStatus.Granted;
				}
				else
                {
					var agreedToBackgroundLocation = await this.InformUserWhyWeNeedBackgroundLocationAccess();
					if (agreedToBackgroundLocation)
					{
						permissionStatus = await PelraRio.Common.Services.Device.PermissionsHelper.CheckOrRequest(Permission.LocationAlways);
					}
				}

				if (this.SelectedUserKayakItemViewModel != null)
				{
					_currentGearService.SelectVessel(SelectedUserKayakItemViewModel.LocalId, SelectedUserKayakItemViewModel.Name);
				}
				else
				{
					_currentGearService.ClearVessel();
					// Only a Paddle trip without a kayak asks for confirmation; other modes start
					// with no vessel selected.
					if (this.ModeSelectionViewModel.SelectedTripMode == TripMode.Paddle)
					{
						// The prompt answers through a callback, so a TaskCompletionSource turns
						// it into something the method can await; only the "Start Trip" answer
						// continues.
						var tcs = new TaskCompletionSource<bool>();
						this._promptInteraction.Raise(new PromptAction("Wait!", "You selected a Paddle trip but haven't selected a Kayak!", "Back", "Start Trip", (selectedItem) =>
						{
							tcs.TrySetResult(selectedItem == "Start Trip");
						}));
						var shouldContinue = await tcs.Task;
						if (!shouldContinue)
                        {
							this.StartTripButtonEnabled = true;
							return;
						}
					}
                }

				try
				{
					// Without a last observed fix the trip is not started; the failure is logged
					// and the user is asked to retry once GPS is available.
					if (this.LocationService.LastObservedLocation == null)
					{
						LoggingService.LogException(new LocationException("Unknown location"), "Failed to start trip due to unknown location");

						await this.ShowAcknowledgement("Error", "Unknown location. Please try starting the trip again once GPS signal has been acquired.");
					}
					else
					{
						var participants = this.FishingWithSelectionViewModel.Participants.Select(p => p.UserId).SkipLast(1).ToArray();

						// Known water bodies are passed by id and name-only entries by name. For
						// example Id 42 gives id 42 and no name, Id null gives the typed name and
						// no id, and Id 0 gives neither.
						int? bodyOfWaterId = (SelectedBodyOfWater?.Id > 0) ? (int?)SelectedBodyOfWater.Id : null;
						string bodyOfWaterName = SelectedBodyOfWater?.Id == null ? SelectedBodyOfWater?.Name : null;
						if (bodyOfWaterId != null)
                        {
							TripService.SaveBodyOfWaterIfNeeded(SelectedBodyOfWater);
						}

						var startTripResult = await this.TripService.StartTrip(
							TripName, WaterGageStationName, bodyOfWaterName, bodyOfWaterId,
							Notes, MethodSelectionViewModel.SelectedTripMethod, ModeSelectionViewModel.SelectedTripMode, permissionStatus == PermissionStatus.Granted,
							GoLive,
							PrivacySelectionViewModel.SelectedPermission.Value, false, participants);
						if (startTripResult.Success)
						{
							// The screen is closed before the badge work so that any reward UI
							// appears on the screen underneath.
							await this.NavigationService.Close(this, new StartTripResult { Started = true });

							ViewModelBase._suppressPostRewardNavigation = false;

							// this needs to come at the end of the BEFORE route and after the Navigation Close so that any UI messages (like Popups, Sheets etc) aren't hidden when the post reward is shown
							var badgesService = _badgesService;
							var originalGear = await _currentGearService.GetCurrentGear();

							badgesService.TripStarted(originalGear);
						}
						else
						{
							await this.ShowAcknowledgement("Error", "Unexpected problem starting trip. Please try again");
						}
					}
				}
				catch (Exception ex)
				{
					LoggingService.LogException(ex, "Failed to start trip");

					await this.ShowAcknowledgement("Error", "Unexpected problem starting trip. Please try again");
				}
			}
			finally
			{
				this.StartTripButtonEnabled = true;
			}
		}

		/// <summary>
		/// Six of the services throw ArgumentNullException when missing; the trip data service is
		/// stored as given.
		/// </summary>
		public StartTripViewModel(
			IDevicesService devicesService,
			IUsgsGageService usgsGageService,
			CurrentGearService currentGearService,
			UserVesselDataService userVesselDataService,
			IBadgesService badgesService,
			IRalvitorService ralvitorService, 
			TripDataService tripDataService)
		{
			this._devicesService = devicesService ?? throw new ArgumentNullException("IDevicesService");
			this._usgsGageService = usgsGageService ?? throw new ArgumentNullException("IUsgsGageService");
			this._currentGearService = currentGearService ?? throw new ArgumentNullException("CurrentGearService");
			this._userVesselDataService = userVesselDataService ?? throw new ArgumentNullException("UserVesselDataService");
			this._badgesService = badgesService ?? throw new ArgumentNullException("badgesService");
			this._ralvitorService = ralvitorService ?? throw new ArgumentNullException("ralvitorService");
			this._tripDataService = tripDataService;
		}

		/// <summary>
		/// Entry for the new-trip flow: loads kayaks, names the trip after the time of day and sets
		/// up the participant selector.
		/// </summary>
		public override void Prepare()
		{
			this.IsEditTrip = false;
			this.LoadKayaks();
			this.TripName = this.GetDefaultTripName();
			this.FishingWithSelectionViewModel.SelectParticipants();

			this._appearedFirstTime = true;
		}

		/// <summary>
		/// Entry for the edit flow. A trip that is currently running is taken from TripService,
		/// otherwise it is loaded from storage, and only the stored case allows deletion; a failed
		/// load throws.
		/// </summary>
		public void Prepare(EditTripParams editTripParams)
		{
			this.IsEditTrip = true;

			if (this.TripService.TripRunning && this.TripService.TripId == editTripParams.TripId)
			{
				this._trip = this.TripService.Trip;
			}
			else
            {
				var tripsResult = this.TripDataService.GetTrip(editTripParams.TripId);
				if (tripsResult.Failure)
				{
					throw new Exception($"Failed to load trip {editTripParams.TripId}");
				}
				else
                {
					this._trip = tripsResult.Payload;
					this.CanDeleteTrip = true;
				}
			}

			// Participants start as placeholder profiles holding only a user id; their photos and
			// badges are filled in later by LoadParticipantProfileData.
			if (_trip.Participants.Any())
            {
				List<ProfileImageViewModel> preSelectedPeople = new List<ProfileImageViewModel>();
				foreach (var fish in _trip.Participants)
                {
					var personProfile = new ProfileImageViewModel(fish, string.Empty, false, ProfileImageType.FriendsList, false, string.Empty, null, null);
					preSelectedPeople.Add(personProfile);
				}

				this.FishingWithSelectionViewModel.SelectParticipants(preSelectedPeople?.ToArray());
				// Profile loading is started on a background task and not awaited, so Prepare
				// returns before the participant images are updated.
				Task.Run(async () =>
				{
					await LoadParticipantProfileData(this.FishingWithSelectionViewModel.Participants);
				});
			}
			
			// Edit mode hides the go-live toggle and the GPS accuracy banner, which only matter
			// when starting a trip.
			this.IsGoLiveVisible = false;
			this.Notes = _trip.Notes;
			this.TripName = this._trip.Name;
			this.WaterGageDisplayName = this._trip.WaterSourceName;

			this.IsLocationAccuracyVisible = false;

			// These calls fire the selector change events, but the handlers are only wired in
			// Initialize, which runs after Prepare.
			this.PrivacySelectionViewModel.SelectPermission(_trip.Permissions);
			this.ModeSelectionViewModel.SelectMode(_trip.TripMode);
			this.MethodSelectionViewModel.SelectMethod(_trip.TripMethods.FirstOrDefault());

			if (_trip.TripMode == TripMode.Paddle)
			{
				// The trip's kayak is looked up among the user's kayaks by local id; if it is not
				// found the selection stays null and the Paddle badge is hidden.
				var result = this.WaypointDataService.GetCurrentKayak(_trip.Id.Value);
				if (result.Success)
                {
					int? selectedUserKayakId = result.Payload?.Id;
					if (selectedUserKayakId != null)
					{
						this.SelectedUserKayakItemViewModel =
							LoadUserKayakItems().Where(x => x.LocalId == selectedUserKayakId).FirstOrDefault();

						this.ModeSelectionViewModel.TripModeItemViewModels.Single(x => x.TripMode == TripMode.Paddle).ShowBadge = SelectedUserKayakItemViewModel != null;
					}
				}
			}

			// A body of water without an Id is rebuilt from its name alone; one with an Id needs
			// Latitude and Longitude, since both are read with .Value.
			if (_trip.BodyOfWater != null)
			{
				if (_trip.BodyOfWater.Id == null)
				{
					this.SelectedBodyOfWater = new BodyOfWaterItemModel(_trip.BodyOfWater.Name);
				}
				else
				{
					var location = new JalvoTro.Web.Api.Models.Location
					{
						Latitude = _trip.BodyOfWater.Latitude.Value,
						Longitude = _trip.BodyOfWater.Longitude.Value
					};

					this.SelectedBodyOfWater = new BodyOfWaterItemModel(
						_trip.BodyOfWater.Id.Value,
						_trip.BodyOfWater.Name,
						_trip.BodyOfWater.ImageUrl,
						location,
						null);
				}
			}
		}

		/// <summary>
		/// Fills placeholder participant profiles from the friends list; it does nothing offline
		/// and swallows any failure, leaving the placeholders unchanged.
		/// </summary>
		private async Task LoadParticipantProfileData(IEnumerable<ProfileImageViewModel> participantProfiles)
		{
			if (!HasNetworkConnectivity())
				return;

			try
			{
				var friendsResponse = await _friendsDataService.GetAllFriends(new Guid(LoginManager.UserId));
				if (friendsResponse.Success)
				{
					var friendsData = friendsResponse.Payload;
					foreach (var participantProfile in participantProfiles)
					{
						// A participant who is not a friend, or a friend without a profile photo,
						// is skipped entirely, so HasPro and IsLive are only set when a photo
						// exists.
						var match = friendsData.FirstOrDefault(f => f.UserId == participantProfile.UserId);
						if (match == null)
							continue;

						if (string.IsNullOrWhiteSpace(match.ProfilePhoto))
						{
							continue;
						}
						participantProfile.ImageName = match.ProfilePhoto;
						participantProfile.HasPro = match.HasPro;
						participantProfile.IsLive = !string.IsNullOrWhiteSpace(match.LiveTripUrl);
					}
				}
			}
			catch
			{
				//if we don't have the data we don't want to do anything
			}
		}

		/// <summary>
		/// Runs after Prepare: starts location tracking, builds the device tiles and wires the
		/// selector change handlers.
		/// </summary>
		public override async Task Initialize()
		{
			await base.Initialize();

			LocationService.Start("StartTripViewModel");

			// The accuracy banner is computed once here from the last observed location; nothing
			// in this class calls it again.
			UpdateLocationAccuracyUI();

			LoadConnectedDevicesUI();

			this.ModeSelectionViewModel.SelectedTripModeChanged += ModeSelectionViewModel_SelectedTripModeChanged;
			this.MethodSelectionViewModel.SelectedTripMethodChanged += MethodSelectionViewModel_SelectedTripMethodChanged;
			this.PrivacySelectionViewModel.SelectedTripPrivacyModeChanged += PrivacySelectionViewModel_SelectedTripPrivacyModeChanged;
		}

		/// <summary>
		/// Edit-only: marks privacy as changed when the selection differs from the stored trip's
		/// permissions, which feeds _fieldsChanged.
		/// </summary>
		private void PrivacySelectionViewModel_SelectedTripPrivacyModeChanged(object sender, EventArgs e)
		{
			if (!this.IsEditTrip)
				return;

			this.PrivacySelectionViewModel.IsTripPrivacyChanged = this.PrivacySelectionViewModel.SelectedPermission != this._trip?.Permissions;
		}

		private void MethodSelectionViewModel_SelectedTripMethodChanged(object sender, EventArgs e)
		{
			if (!this.IsEditTrip)
				return;

			// Methods are compared by Name against the trip's single stored method;
			// SingleOrDefault throws if the trip holds more than one.
			this.MethodSelectionViewModel.IsTripMethodChanged = this.MethodSelectionViewModel.SelectedTripMethod?.Name != this._trip?.TripMethods?.SingleOrDefault()?.Name;
		}

		/// <summary>
		/// Runs for both flows. Choosing Paddle opens the kayak picker seeded with the current
		/// kayak and stores whatever it returns; any other mode clears the kayak and hides the
		/// Paddle badge.
		/// </summary>
		private async void ModeSelectionViewModel_SelectedTripModeChanged(object sender, EventArgs e)
		{
			if (IsEditTrip)
            {
				this.ModeSelectionViewModel.IsTripModeChanged = this.ModeSelectionViewModel.SelectedTripMode != this._trip?.TripMode;
			}
			if (this.ModeSelectionViewModel.SelectedTripMode == TripMode.Paddle)
			{
				this.SelectedUserKayakItemViewModel = await base.NavigationService.Navigate<KayakViewModel, KayakSelectionViewModel, UserKayakItemViewModel>(new KayakSelectionViewModel(SelectedUserKayakItemViewModel));
				this.ModeSelectionViewModel.TripModeItemViewModels.Single(x => x.TripMode == TripMode.Paddle).ShowBadge = SelectedUserKayakItemViewModel != null;
			}
			else
			{
				// Clearing the selection back to no mode leaves the chosen kayak in place; only a
				// concrete non-Paddle mode drops it.
				if (this.ModeSelectionViewModel.SelectedTripMode != null)
				{
					this.SelectedUserKayakItemViewModel = null;
				}
				this.ModeSelectionViewModel.TripModeItemViewModels.Single(x => x.TripMode == TripMode.Paddle).ShowBadge = false;
			}
		}

		private void LoadKayaks()
		{
			var kayakResult = this._userVesselDataService.GetAll();
			if (kayakResult.Success)
			{
				// The tile image falls back from the kayak's own image to its gear item's, then
				// its vessel's; the last argument is true only when the kayak's own image is used.
				this.KayakItemViewModels.ReplaceWith(kayakResult.Payload.Select(k => new StartTripVesselItemViewModel(
					k.Id.Value,
					VesselType.Kayak,
					k.GetDisplayName(includeBrand: false),
					!string.IsNullOrWhiteSpace(k.ImageUrl) ? k.ImageUrl : (k.GearItem?.ImageUrl ?? k.Vessel?.ImageUrl),
					!string.IsNullOrWhiteSpace(k.ImageUrl))));
			}
		}

		/// <summary>
		/// Builds one tile per device type with a zero badge; RefreshConnectedDeviceItemViewModels
		/// later fills in the counts, and each tile opens the devices screen.
		/// </summary>
		private void LoadConnectedDevicesUI()
		{
			var items = new ConnectedDeviceItemViewModel[]
			{
				new ConnectedDeviceItemViewModel(
					ConnectedDeviceTypeEnum.Bullseye,
					0,
					ConnectedDevicesCommand),
				new ConnectedDeviceItemViewModel(
					ConnectedDeviceTypeEnum.Ralvitor,
					0,
					ConnectedDevicesCommand),
				new ConnectedDeviceItemViewModel(
					ConnectedDeviceTypeEnum.VirtualRod,
					0,
					ConnectedDevicesCommand)
			};

			this.ConnectedDeviceItemViewModels.Clear();
			this.ConnectedDeviceItemViewModels.AddRange(items);
		}

		/// <summary>
		/// Recounts connected devices per type on the fixed tiles. For example two connected
		/// Bullseye units and a connected Ralvitor give badges of 2, 1 and 0 for Bullseye, Ralvitor
		/// and VirtualRod.
		/// </summary>
		private async Task RefreshConnectedDeviceItemViewModels()
		{
			await this._devicesService.RestoreState();

			var currentDevices = await this._devicesService.GetCurrentDevices();

			var currentRalvitor = this._ralvitorService.CurrentDevice;
			if (currentRalvitor?.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected)
			{
				// The Ralvitor device is tracked by its own service, so it is added only while
				// connected.
				currentDevices.Add(currentRalvitor);
			}

			// All badges are reset first so that disconnected devices drop out of the counts.
			this.ConnectedDeviceItemViewModels.ToList().ForEach(x => x.BadgeCount = 0);
			foreach (var currentDevice in currentDevices)
			{
				if (currentDevice.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected)
				{
					if (currentDevice.ConnectedDeviceType == ConnectedDeviceTypeEnum.Bullseye)
						this.ConnectedDeviceItemViewModels.FirstOrDefault(x => x.DeviceType == ConnectedDeviceTypeEnum.Bullseye).BadgeCount++;
					else if (currentDevice.ConnectedDeviceType == ConnectedDeviceTypeEnum.Ralvitor)
						this.ConnectedDeviceItemViewModels.FirstOrDefault(x => x.DeviceType == ConnectedDeviceTypeEnum.Ralvitor).BadgeCount++;
					else if (currentDevice.ConnectedDeviceType == ConnectedDeviceTypeEnum.VirtualRod)
						this.ConnectedDeviceItemViewModels.FirstOrDefault(x => x.DeviceType == ConnectedDeviceTypeEnum.VirtualRod).BadgeCount++;
				}
			}

			// The device tutorial is only offered while this screen is on top, and it is not
			// awaited.
			if (this._isTopViewModel)
			{
				PelraRio.Common.Services.Device.DeviceTutorialHelper.ShowDeviceTutorialIfNeeded(currentDevices, this.GetType()).Ignore();
			}
		}

		/// <summary>
		/// Runs on each appearance: refreshes device text and tiles, restores the Paddle badge when
		/// a kayak is selected, re-reads gear, and subscribes to navigation events that
		/// ViewDisappeared removes.
		/// </summary>
		public override async void ViewAppearing()
		{
			base.ViewAppearing();

			this.LocationService.ResetFilters();

			// Example: two connected devices plus a connected Ralvitor produce " (3)".
			await this.SetConnectedDevicesDisplayText();

			await RefreshConnectedDeviceItemViewModels();
			if (SelectedUserKayakItemViewModel?.IsSelected ?? false)
			{
				this.ModeSelectionViewModel.TripModeItemViewModels.Single(x => x.TripMode == TripMode.Paddle).ShowBadge = true;
				this.ModeSelectionViewModel.TripModeItemViewModels.Single(x => x.TripMode == TripMode.Paddle).IsSelected = true;
			}

			this.GearDisplayText = _currentGearService.AllGearString;

			this.NavigationService.WillNavigate += NavigationService_BeforeNavigate;
			this.NavigationService.DidClose += NavigationService_AfterClose;
		}

		/// <summary>
		/// New trips listen for device status changes; the Bluetooth check shows its dialogs only
		/// on the first appearance, and errors from either step are logged, not rethrown.
		/// </summary>
		public override async void ViewAppeared()
		{
			base.ViewAppeared();

			try
			{
				if (!this.IsEditTrip)
                {
					this._refreshDevicesListener.Subscribe(HandleMessage_DeviceStatusMessage);
				}

				var foundbluetooth = await this.VerifyBluetoothEnabled(this._appearedFirstTime);
			}
			catch (Exception ex)
			{
				LoggingService.LogException(ex, ex.Message);
			}

			this._appearedFirstTime = false;
		}

		/// <summary>
		/// Mirrors the subscriptions made in ViewAppeared and ViewAppearing.
		/// </summary>
		public override void ViewDisappeared()
		{
			base.ViewDisappeared();

			if (!this.IsEditTrip)
			{
				_refreshDevicesListener?.Unsubscribe();
			}

			this.NavigationService.WillNavigate -= NavigationService_BeforeNavigate;
			this.NavigationService.DidClose -= NavigationService_AfterClose;
		}

		/// <summary>
		/// Edit mode with changes asks whether to save. Yes runs SaveTripCommand, which closes on
		/// success; No closes without saving; the third Cancel button does nothing, so the screen
		/// stays open. An unchanged edit or a new trip closes at once with a not-started or
		/// not-deleted result.
		/// </summary>
		protected override async Task CloseAsync()
		{
			var devicesPlugin = Mvx.IoCProvider.Resolve<IDevicesPlugin>();

			ViewModelBase._suppressPostRewardNavigation = false;

			if (IsEditTrip && _fieldsChanged)
			{
				var promptAction = new PromptAction("Save Changes?", "", PromptAction.Button.Yes.ToName(), PromptAction.Button.No.ToName(), (answer) =>
				{
					if (answer == PromptAction.Button.Yes.ToName())
                    {
						this.SaveTripCommand.Execute(null);
					}
					else if (answer == PromptAction.Button.No.ToName())
					{
						this.NavigationService.Close(this, new EditTripResult(false));
					}
				}, PromptAction.Button.Cancel.ToName());

				this._promptInteraction.Raise(promptAction);
			}
			else if (IsEditTrip)
			{
				await this.NavigationService.Close(this, new EditTripResult(false));
			}
			else
			{
				await this.NavigationService.Close(this, new StartTripResult { Started = false });
			}
		}

		private void NavigationService_AfterClose(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
		{
			this._isTopViewModel = true;
		}

		private void NavigationService_BeforeNavigate(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
		{
			if (e.Mode == MvvmCross.Navigation.EventArguments.NavigationMode.Show)
			{
				_isTopViewModel = false;
			}
		}

		/// <summary>
		/// The flag both goes to the device service and decides whether the matching interaction is
		/// raised; only PoweredOff and Unauthorized return false.
		/// </summary>
		private async Task<bool> VerifyBluetoothEnabled(bool presentDialogWhenNotEnabled)
		{
			var bluetoothState = await this._devicesService.GetBluetoothState(presentDialogWhenNotEnabled);
			if (bluetoothState == BluetoothState.PoweredOff)
			{
				if (presentDialogWhenNotEnabled)
				{
					this._bluetoothDisabledInteraction.Raise();
				}
				return false;
			}
			else if (bluetoothState == BluetoothState.Unauthorized)
			{
				if (presentDialogWhenNotEnabled)
				{
					this._bluetoothUnauthorizedInteraction.Raise();
				}
				return false;
			}
			return true;
		}

		private void UpdateLocationAccuracyUI()
		{
			(string accuracyText, System.Drawing.Color accuracyBackgroundColor) = (StartTripViewModel.GetLocationAccuracyUI());
			this.LocationAccuracyText = accuracyText;
			this.LocationAccuracyBackgroundColor = accuracyBackgroundColor;
		}

		/// <summary>
		/// Static and reads the location service from the container so it can be used without an
		/// instance. For example accuracy 45 is not below 30 but is below 100, so it returns the
		/// average text; a missing reading fails both comparisons and returns the weak text.
		/// </summary>
		public static (string, System.Drawing.Color) GetLocationAccuracyUI()
        {
			var currentLocation = Mvx.IoCProvider.Resolve<ILocationService>().LastObservedLocation;

			if (currentLocation?.Coordinates?.Accuracy < StartTripViewModel._highAccuracyCutoff)
			{
				return ("Strong GPS signal acquired", "#006600".ToColor());
			}
			else if (currentLocation?.Coordinates?.Accuracy < StartTripViewModel._mediumAccuracyCutoff)
			{
				return ("Average GPS signal acquired", "#FF6600".ToColor());
			}
			else
			{
				return ("Weak GPS signal acquired", "#660000".ToColor());
			}
		}

		/// <summary>
		/// Counts connected devices from the device service, adds one for a connected Ralvitor, and
		/// shows " (0)" if anything throws; a null device list counts as zero.
		/// </summary>
		private async Task SetConnectedDevicesDisplayText()
		{
			try
			{
				var devices = await _devicesService.GetCurrentDevices();
				var deviceCount = devices?.Count(d => d.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected) ?? 0;
				if (_ralvitorService.CurrentDevice?.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected)
				{
					deviceCount++;
				}
				ConnectedDevicesDisplayText = $" ({deviceCount})";
			}
			catch
			{
				ConnectedDevicesDisplayText = " (0)";
			}
		}

		/// <summary>
		/// Buckets the local time of day: before 5:00 early morning, before 12:00 morning, before
		/// 17:00 afternoon, before 21:00 evening, otherwise night. For example 13:30 gives
		/// "Afternoon Trip" and 22:15 gives "Night Trip".
		/// </summary>
		private string GetDefaultTripName()
		{
			// default to a name based on the time of day
			TimeSpan timeOfDay = DateTime.Now.TimeOfDay;

			TimeSpan timeStartEarlyMorningTrip = new TimeSpan(5, 0, 0);
			TimeSpan timeStartMorningTrip = new TimeSpan(12, 0, 0);
			TimeSpan timeStartAfternoonTrip = new TimeSpan(17, 0, 0);
			TimeSpan timeStartEveningTrip = new TimeSpan(21, 0, 0);

			if (timeOfDay < timeStartEarlyMorningTrip)
				return "Early Morning Trip";
			else if (timeOfDay < timeStartMorningTrip)
				return "Morning Trip";
			else if (timeOfDay < timeStartAfternoonTrip)
				return "Afternoon Trip";
			else if (timeOfDay < timeStartEveningTrip)
				return "Evening Trip";
			else
				return "Night Trip";
		}

		public void BluetoothPermissionGranted()
		{
		}

		#region IViewModelResult

		public TaskCompletionSource<object> CloseCompletionSource { get; set; }

		#endregion

		#region UserKayakItemViewModel

		/// <summary>
		/// Also caches the raw vessels in _userVessels; a failure is logged and yields an empty
		/// list, so callers never get null.
		/// </summary>
		protected List<UserKayakItemViewModel> LoadUserKayakItems()
		{
			var result = this._userVesselDataService.GetAll();
			if (result.Failure)
			{
				LoggingService.LogServiceResult(result, "Error getting user rigs");
				return new List<UserKayakItemViewModel>();
			}

			_userVessels = result.Payload;

			return result.Payload.Select(k =>
			{
				return new UserKayakItemViewModel(k, () => this.ColorPalette, this.UserKayakSelectedCommand);
			}).ToList();
		}

		#endregion

		#region Commands

		public IMvxCommand<UserKayakItemViewModel> UserKayakSelectedCommand =>
			new MvxCommand<UserKayakItemViewModel>((UserKayakItemViewModel item) =>
			{
			});

		#endregion

		#region Message Handling

		/// <summary>
		/// After the base handling, both device refreshes are started without being awaited, so
		/// this handler returns before they finish.
		/// </summary>
		protected override void HandleMessage_DeviceStatusMessage(DeviceStatusMessage message)
		{
			base.HandleMessage_DeviceStatusMessage(message);

			this.SetConnectedDevicesDisplayText();
			this.RefreshConnectedDeviceItemViewModels();
		}

		private void HandleCantVerifyBullseyeMessage(CantVerifyBullseyeMessage msg)
		{
			InvokeShowMessage("Can't Verify Bullseye ®", $"You must be connected to the Internet to connect your Bullseye ® for the first time. Please connect to the Internet and try again.");
		}

		#endregion

		public IMvxCommand<TripModeItemViewModel> FilterSelectedCommand { get; }

		public IMvxAsyncCommand ConnectedDevicesCommand => new MvxAsyncCommand(this.ShowViewModelAsync<DevicesViewModel>);

		/// <summary>
		/// A null result leaves the gage unchanged; the display name is for the label, while the
		/// station name is what StartTrip receives.
		/// </summary>
		public IMvxAsyncCommand SelectWaterGageCommand => new MvxAsyncCommand(async () =>
		{
			var result = await this.ShowViewModelForResult<NearestWaterSelectionViewModel, WaterGageData>();
			if (result != null)
			{
				this.WaterGageDisplayName = result.NameToDisplay;
				this.WaterGageStationName = result.StationName;
			}
		});

		/// <summary>
		/// The search centres on the trip's stored coordinates when editing, or the current fix for
		/// a new trip, and falls back to the logbook list when no position is known. The trailing
		/// true lets the command run again while a previous run is still pending.
		/// </summary>
		public IMvxAsyncCommand SelectBodyOfWaterCommand => new MvxAsyncCommand(async () =>
		{
			var selectionMode = BodyOfWaterSelectorParams.SelectionModes.Nearest;
            MvxGeoLocation searchLocation = null;

			if (IsEditTrip)
            {
				if (this._trip.Latitude.HasValue && this._trip.Longitude.HasValue)
					searchLocation = new MvxGeoLocation
					{
						Coordinates = new MvxCoordinates
						{
							 Latitude = (double)_trip.Latitude.Value,
							 Longitude = (double)_trip.Longitude.Value
						}
					};
				else
                {
					selectionMode = BodyOfWaterSelectorParams.SelectionModes.FromLogbook;
				}
			}
			else
            {
				// Starting location here lets a fix arrive for later searches; the current search
				// only uses the last observed location.
				this.LocationService.Start("loading nearby water bodies");

				searchLocation = this.LocationService.LastObservedLocation;

				if (searchLocation == null)
				{
					selectionMode = BodyOfWaterSelectorParams.SelectionModes.FromLogbook;
				}
			}

			var parameters = new BodyOfWaterSelectorParams
			{
				SelectionMode = selectionMode,
				SelectedBodyOfWater = SelectedBodyOfWater,
				SearchLocation = searchLocation
			};

			var result = await this.ShowViewModelForResult<SelectBodyOfWaterViewModel, BodyOfWaterSelectorParams, BodyOfWaterSelection>(parameters);
			if (result != null)
			{
				// A null result means the picker was dismissed, so the current selection is kept.
				SelectedBodyOfWater = result.SelectedBodyOfWater;
			}
		}, null, true);
	}
}
