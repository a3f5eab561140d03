/*
 * Base view model for a waypoint details screen. Prepare takes the waypoint from the navigation
 * bundle, and PopulateWaypointData copies its type, coordinates, date, notes, pin state, trip name
 * and photo into bindable properties. Commands share or delete the waypoint, edit its time,
 * location or a subclass-defined item, and add, replace or remove its photo. Time, location and
 * photo edits are saved at once, or kept only in memory for sample waypoints. Notes and pin state
 * are compared against their starting values, and CloseAsync returns a result carrying the
 * edit-type and deleted flags.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Permissions.Abstractions;

namespace PelraRio.Common.ViewModels.FishMode
{
    /// <summary>
    /// Abstract: subclasses supply the delete action, the third edit action and its title. The
    /// class implements both the bundle-only and the bundle-plus-result MvvmCross interfaces, so it
    /// can be opened with or without awaiting a result.
    /// </summary>
    public abstract class BaseWaypointDetailsViewModel : ViewModelBase,
        IMvxViewModel<WaypointDetailsBundle, WaypointDetailsNavigationResult>,
        IMvxViewModel<WaypointDetailsBundle>,
        IMvxViewModelResult<WaypointDetailsNavigationResult>
    {
        /// <summary>
        /// Set by Prepare. Most members dereference it with the null-forgiving operator, so Prepare
        /// must run before any command is used.
        /// </summary>
        protected Waypoint? Waypoint;
        protected long? TripId;
        /// <summary>
        /// InitialNotes and InitiallyPinned are snapshots taken in PopulateWaypointData and
        /// compared in UserEditedDetails.
        /// </summary>
        protected string? InitialNotes;
        protected bool InitiallyPinned;
        /// <summary>
        /// Only read here, in CloseAsync, where it is passed back in the navigation result;
        /// subclasses can set it.
        /// </summary>
        protected bool IsEditTypeRequested;
        /// <summary>
        /// Set only after a photo change is saved successfully.
        /// </summary>
        protected bool PhotoWasEdited;
        protected bool WasDeleted;
        /// <summary>
        /// When true, nothing is persisted: share and delete just close, and edits change only the
        /// in-memory waypoint and the display strings.
        /// </summary>
        protected bool IsSampleWaypoint;
        /// <summary>
        /// Waypoint types that OnDeleteWaypointCommand refuses to delete; here only Photo.
        /// </summary>
        private readonly WaypointType[] ImmutableWaypoints = { JalvoTro.Shared.WaypointType.Photo };
        /// <summary>
        /// These services are resolved from the IoC container in field initializers, so they must
        /// be registered before the view model is constructed.
        /// </summary>
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private readonly IDeviceSpecific _deviceSpecific = Mvx.IoCProvider.Resolve<IDeviceSpecific>();
        private readonly IBadgesService _badgesService = Mvx.IoCProvider.Resolve<IBadgesService>();
        private string? _waypointType;
        private string? _latString;
        private string? _lonString;
        private string? _dateString;
        private bool _isPinnedToMap;
        private string? _tripName;
        private byte[]? _imageData;
        private string? _notes;
        private bool _hasRelatedTrip;

        protected abstract ServiceResult DeleteItem();
        protected abstract Task EditItem();
        protected abstract string EditItemTitle { get; }
        
        /// <summary>
        /// Cancelled in ViewDestroy if it is still pending when the view finishes.
        /// </summary>
        public TaskCompletionSource<object>? CloseCompletionSource { get; set; }
        
        public bool UserOwnsWaypoint { get; private set; }

        /// <summary>
        /// Notes are trimmed before comparing, so "Bass " against "Bass" is not an edit. A null
        /// note against an empty one still differs, because null?.Trim() stays null while "".Trim()
        /// is "".
        /// </summary>
        public bool UserEditedDetails =>
            InitialNotes?.Trim() != Notes?.Trim() || InitiallyPinned != IsPinnedToMap || PhotoWasEdited;
                        
        /// <summary>
        /// The bundle is null-forgiven, so a null bundle or null waypoint throws here rather than
        /// being handled.
        /// </summary>
        public virtual void Prepare(WaypointDetailsBundle? data)
        {
            Waypoint = data!.Waypoint;
            UserOwnsWaypoint = Waypoint!.IsOwnedByCurrentUser;
            IsSampleWaypoint = data.IsSampleWaypoint;
            PopulateWaypointData();
        }

        public string? WaypointType
        {
            get => _waypointType;
            set => SetProperty(ref _waypointType, value);
        }

        public string? LatString
        {
            get => _latString;
            set => SetProperty(ref _latString, value);
        }

        public string? LonString
        {
            get => _lonString;
            set => SetProperty(ref _lonString, value);
        }

        public string? DateString
        {
            get => _dateString;
            set => SetProperty(ref _dateString, value);
        }

        public bool IsPinnedToMap
        {
            get => _isPinnedToMap;
            set => SetProperty(ref _isPinnedToMap, value);
        }

        public string? TripName
        {
            get => _tripName;
            set => SetProperty(ref _tripName, value);
        }

        public byte[]? ImageData
        {
            get => _imageData;
            set => SetProperty(ref _imageData, value);
        }

        public string? Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        public bool HasRelatedTrip
        {
            get => _hasRelatedTrip;
            private set => SetProperty(ref _hasRelatedTrip, value);
        }

        /// <summary>
        /// If the trip lookup or the photo load fails, TripName or ImageData simply keeps its
        /// previous value, which is null on first population. Example: latitude 40.4448541 formats
        /// as "Lat: 40.444854".
        /// </summary>
        protected void PopulateWaypointData()
        {
            WaypointType = Waypoint!.WaypointType.GetDescription();
            LatString = $"Lat: {Waypoint.Latitude:F6}";
            LonString = $"Long: {Waypoint.Longitude:F6}";
            // Formatted with the current culture as abbreviated month, two-digit day, year and
            // 12-hour time with AM/PM. The same format is reused in EditTimestamp.
            DateString = Waypoint.Timestamp.ToString("MMM dd, yyyy h:mm tt");

            InitialNotes = Waypoint.Notes;
            Notes = InitialNotes;
            InitiallyPinned = Waypoint.Pinned;
            IsPinnedToMap = InitiallyPinned;
            TripId = Waypoint.TripId;
            HasRelatedTrip = TripId.HasValue;

            if (HasRelatedTrip)
            {
                var tripResult = TripDataService.GetTrip(Waypoint.TripId.GetValueOrDefault());
                if (tripResult.Success)
                {
                    TripName = tripResult.Payload!.Name;
                }
            }
            
            var photoResult = _mediaService.GetUserPhotoData(Waypoint.PhotoFileName);
            if (photoResult.Success)
            {
                ImageData = photoResult.Payload;
            }
        }

        /// <summary>
        /// Any exception from Share is shown and logged, including WaypointShareException raised
        /// for failed service results.
        /// </summary>
        protected async Task OnShareWaypointCommand()
        {
            if (Waypoint == null)
            {
                return;
            }

            if (IsSampleWaypoint)
            {
                await CloseAsync();
                return;
            }
            
            try
            {
                await Share();
            }
            catch (Exception e)
            {
                InvokeShowMessage(ErrorTitle, e.Message);
                LoggingService.LogException(e, $"Failed to share waypoint (id: {Waypoint.Id})");
            }
        }

        /// <summary>
        /// Steps run in order: sample waypoints just close, immutable types are refused, then the
        /// user confirms and DeleteItem runs. WasDeleted is set before closing so the navigation
        /// result reports the deletion.
        /// </summary>
        protected async Task OnDeleteWaypointCommand()
        {
            
            if (IsSampleWaypoint)
            {
                await CloseAsync();
                return;
            }

            // Sits outside the try block, so a null Waypoint throws to the command rather than
            // being logged.
            if (ImmutableWaypoints.Contains(Waypoint!.WaypointType))
            {
                InvokeShowMessage(ErrorTitle, $"{Waypoint.WaypointType.GetDescription()} may not be deleted");
                return;
            }
            
            try
            {
                var confirmed = await ShowConfirmation("Delete Waypoint?", "Delete is permanent. Are you sure you want to delete this waypoint?");
                if (!confirmed) return;

                var deleteResult = DeleteItem();
                if (deleteResult.Success)
                {
                    WasDeleted = true;
                    await CloseAsync();
                }
                else
                {
                    InvokeShowMessage("Error", deleteResult.FailureMessage!);
                }
            }
            catch (Exception e)
            {
                // Cancellation ends silently. Other exceptions are logged but not shown to the
                // user.
                if (e is OperationCanceledException)
                {
                    return;
                }
                
                LoggingService.LogException(e, "Failed to delete waypoint");
            }
        }

        /// <summary>
        /// Each property read creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand DeleteWaypointCommand => new MvxAsyncCommand(OnDeleteWaypointCommand);
        public IMvxCommand EditWaypointCommand => new MvxCommand(EditWaypoint);

        private void EditWaypoint()
        {
            // The third entry's title and action come from the subclass through EditItemTitle and
            // EditItem.
            var editActionSheet = new ActionSheetAction("Edit Waypoint", string.Empty, null, new[]
            {
                new ActionSheetItem("Edit Date/Time", false, () => EditTimestamp()),
                new ActionSheetItem("Edit Location", false, () => EditCoordinates()),
                new ActionSheetItem(EditItemTitle, false, () => EditItem())
            });
            
            _actionSheetInteraction.Raise(editActionSheet);
        }

        public IMvxAsyncCommand ShareWaypointCommand => new MvxAsyncCommand(OnShareWaypointCommand);

        /// <summary>
        /// Fetches the permalink id and the share link with two separate service calls. Either
        /// failure throws WaypointShareException, which OnShareWaypointCommand catches.
        /// </summary>
        protected virtual async Task Share()
        {
            if (IsSampleWaypoint)
            {
                await CloseAsync();
                return;
            }
            
            var dataService = Mvx.IoCProvider.Resolve<WaypointDataService>();

            var permalinkResult = await dataService.GetPermalinkIdForWaypoint(Waypoint!);
            if (permalinkResult.Failure) throw new WaypointShareException(permalinkResult.FailureMessage!);

            var getShareLinkResult = await dataService.GetShareLinkForWaypoint(Waypoint!);
            if (getShareLinkResult.Failure) throw new WaypointShareException(getShareLinkResult.FailureMessage!);
            
            var shareLink = getShareLinkResult.Payload;
            var shareService = Mvx.IoCProvider.Resolve<IShareService>();
            
            var shareSubject = $"{GetUserDisplayName()} has shared a waypoint with you on ZALDEVAN";
            var shareText = $"{GetUserDisplayName()} has shared a waypoint ({Waypoint!.WaypointType.GetDescription()}) with you on ZALDEVAN. Click here to access: {shareLink}";
            var shareParams = new ShareParams(shareSubject, shareText, shareLink,
                friends => ApiService.ShareToFriends(Guid.Parse(permalinkResult.Payload!), SharedPageTypeEnum.Waypoint, friends));
            var shareResult = await this.ShowViewModelForResult<ShareViewModel, ShareParams, ShareResult>(shareParams);
            // The sharing badge is awarded only when the share screen reports that something was
            // actually shared.
            if (shareResult.Shared)
            {
                _badgesService.WaypointShared();
            }
        }
        
        /// <summary>
        /// Any selection other than "Gallery", including a dismissed prompt, takes the camera path.
        /// </summary>
        public IMvxAsyncCommand ChangeWaypointPhotoCommand => new MvxAsyncCommand(async () =>
        {
            var selection = await ShowPrompt("Waypoint Image", "How do you want to add a photo?", "Gallery", "Camera");
            if (selection == "Gallery")
            {
                await AddPhoto(PhotoSource.Gallery);
            }
            else
            {
                await AddPhoto(PhotoSource.Camera);
            }
        });

        /// <summary>
        /// Permission is checked or requested for the chosen source before picking. A null result
        /// from SelectPhoto leaves the current photo untouched.
        /// </summary>
        private async Task AddPhoto(PhotoSource source)
        {
            if (source == PhotoSource.Camera)
            {
                var hasCameraAccess = await PermissionsHelper.CheckOrRequest(Permission.Camera);
                if (hasCameraAccess != PermissionStatus.Granted)
                {
                    InvokeShowMessage(ErrorTitle, "Camera access permission is required to use this feature");
                    return;
                }
            }
            else if (source == PhotoSource.Gallery)
            {
                var hasGalleryAccess = await PermissionsHelper.CheckOrRequest(Permission.Photos);
                if (hasGalleryAccess != PermissionStatus.Granted)
                {
                    InvokeShowMessage(ErrorTitle, "Gallery access permission is required to use this feature");
                    return;
                }
            }
            
            var photoBytes = await SelectPhoto(source);
            if (photoBytes != null)
            {
                UpdatePhoto(photoBytes);
            }
        }

        public IMvxAsyncCommand OpenPhotoCommand => new MvxAsyncCommand(OpenPhoto);

        private async Task OpenPhoto()
        {
            var bundle = new EditablePhotoBundle(ImageData, true, true);
            var result = await ShowViewModelForResult<EditablePhotoViewModel, EditablePhotoBundle, EditablePhotoNavigationResult>(bundle);
            // A null result or PhotoAction.None does nothing. Delete passes null to UpdatePhoto,
            // which clears the image and saves the removal.
            var action = result?.Action ?? PhotoAction.None;
            
            switch (action)
            {
                case PhotoAction.Delete:
                    UpdatePhoto(null);
                    break;
                case PhotoAction.Edit:
                    UpdatePhoto(result!.PhotoData);
                    break;
            }
        }

        /// <summary>
        /// ImageData is set before the save. On a save failure the screen still shows the new image
        /// while PhotoWasEdited stays false.
        /// </summary>
        private void UpdatePhoto(byte[]? photoData)
        {
            if (Waypoint == null)
            {
                LoggingService.LogException(new ArgumentNullException("waypoint was null in waypoint details vm when trying to save new photo"));
                    return;
            }
            
            ImageData = photoData;
            if (IsSampleWaypoint) return;
            var result = TripService.SaveOrUpdateWaypointPhoto(Waypoint, photoData);
            if (result.Failure)
            {
                InvokeShowMessage(ErrorTitle, result.FailureMessage!);
            }
            else
            {
                PhotoWasEdited = true;
            }
        }

        /// <summary>
        /// Carries service failure messages from Share to the catch in OnShareWaypointCommand,
        /// which displays e.Message.
        /// </summary>
        protected class WaypointShareException : Exception
        {
            public WaypointShareException(string message) : base(message) { }
        }

        /// <summary>
        /// Only the picked clock value changes; the original offset is kept. Example: with a -05:00
        /// offset, picking 2:00 PM gives 2:00 PM at -05:00. If the save fails, Waypoint.Timestamp
        /// is already changed in memory but DateString still shows the old value.
        /// </summary>
        private async Task EditTimestamp()
        {
            var result = await ShowDateTimePicker(DateOrTime.Both, Waypoint!.Timestamp.DateTime);
            if (result.HasValue)
            {
                Waypoint.Timestamp = new DateTimeOffset(result.Value, Waypoint.Timestamp.Offset);
                if (!IsSampleWaypoint)
                {
                    var saveResult = WaypointDataService!.SaveWaypoint(Waypoint);
                    if (saveResult.Failure)
                    {
                        LoggingService.LogServiceResult(saveResult);
                        return;
                    }
                    
                    DateString = Waypoint.Timestamp.ToString("MMM dd, yyyy h:mm tt");
                }
                else
                {
                    DateString = Waypoint.Timestamp.ToString("MMM dd, yyyy h:mm tt");
                }
            }
        }

        private async Task EditCoordinates()
        {
            // The clipboard text is offered as the prefill only if it parses as coordinates.
            // Otherwise the current position is shown as "lat, long" with six decimals.
            var clipboardText = _deviceSpecific.ClipboardText;
            var coordsValid = MappingUtilities.TryParseCoords(clipboardText, out var coords);
            var initialCoordText = coordsValid ? clipboardText! : $"{Waypoint!.Latitude:F6}, {Waypoint.Longitude:F6}";
            var entered = await ShowTextInput("Edit Location", string.Empty, prefilledText: initialCoordText, inputType: TextInputType.NumberWithPunctuation, confirmButtonText: "Save");
            // Null means the user cancelled the input.
            if (entered == null) return;
            
            if (!MappingUtilities.TryParseCoords(entered, out var validCoords))
            {
                await ShowAcknowledgement("Invalid Coordinates", "Please enter coordinates in the format \"lat, long\" (e.g. \"40.444854, -80.013816\")");
            }
            else if (Math.Abs(validCoords.latitude) > 85)
            {
                await ShowAcknowledgement("Invalid Coordinates", "Latitudes above/below ±85° are not supported.");
            }
            else if (Math.Abs(validCoords.longitude) > 180)
            {
                await ShowAcknowledgement("Invalid Coordinates", "Longitudes above/below ±180° are not supported.");
            }
            else
            {
                // The waypoint is changed before saving, so a failed save leaves new coordinates
                // in memory while LatString and LonString still show the old ones.
                Waypoint!.Latitude = validCoords.latitude;
                Waypoint.Longitude = validCoords.longitude;

                if (!IsSampleWaypoint)
                {
                    var saveResult = WaypointDataService!.SaveWaypoint(Waypoint);
                    if (saveResult.Failure)
                    {
                        LoggingService.LogServiceResult(saveResult);
                        return;
                    }
                    
                    LatString = $"Lat: {Waypoint.Latitude:F6}";
                    LonString = $"Long: {Waypoint.Longitude:F6}";
                }
                else
                {
                    LatString = $"Lat: {Waypoint.Latitude:F6}";
                    LonString = $"Long: {Waypoint.Longitude:F6}";
                }
            }            
        }

        /// <summary>
        /// Closes with a result made only of IsEditTypeRequested and WasDeleted.
        /// </summary>
        protected override Task CloseAsync() => NavigationService.Close(this, new WaypointDetailsNavigationResult(IsEditTypeRequested, WasDeleted));

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancels only when the view is finishing and the source has not already finished or
            // faulted. TrySetCanceled does not throw if the source completes concurrently.
            if (viewFinishing && CloseCompletionSource is { Task: { IsCompleted: false, IsFaulted: false } })
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }
        
        /// <summary>
        /// Returns true after showing the alert when the trimmed notes reach 1,000 characters, so
        /// 999 is the longest accepted length. Null notes pass.
        /// </summary>
        protected async Task<bool> AlertIfNotesTooLong()
        {
            if (Notes != null && Notes.Trim().Length >= 1000)
            {
                await ShowAcknowledgement("Error", "Notes must be less than 1,000 characters.");
                return true;
            }
            
            return false;
        }
    }
}
