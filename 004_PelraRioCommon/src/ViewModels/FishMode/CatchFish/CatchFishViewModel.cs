/*
 * Runs the screen for recording a new catch or editing an existing one, as a MvvmCross view model
 * that takes a Params bundle and returns a Result. Prepare sets up an empty catch and waypoint,
 * and Prepare(Params) swaps in the passed catch and loads its waypoint, gear snapshot and photo.
 * Initialize then builds the five field rows from that state. Each row's command raises an
 * interaction, opens another screen, or waits for a species message, and writes the answer back
 * into Catch, CatchWaypoint and the row. SaveCatch either updates or records the catch through
 * TripService and closes with Saved true, while CloseAsync deletes an unsaved new catch and closes
 * with Saved false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.Base;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Nito.AsyncEx;
using Plugin.Permissions.Abstractions;
using Exception = System.Exception;

namespace PelraRio.Common.ViewModels.FishMode.CatchFish
{
    public class CatchFishViewModel : ViewModelBase, IMvxViewModel<CatchFishViewModel.Params, CatchFishViewModel.Result>
    {
        /// <summary>
        /// Species row. Prepare creates it so the species subscription has a target, and Initialize
        /// replaces it with one that shows the loaded name; HandleSelectedSpecies writes to
        /// whichever instance the field holds.
        /// </summary>
        private CatchFishItem<string> _speciesItem;
        private CatchFishWeightItem _weightItem;
        private CatchFishLengthItem _lengthItem;
        private CatchFishItem<string> _tackleItem;
        private CatchFishItem<string> _notesItem;

        private MvxInteraction<RecordTheWeight> _interactionWeight;
        private MvxInteraction<RecordTheLength> _interactionLength;
        private MvxInteraction<RecordTheNotes>  _interactionNotes;

        /// <summary>
        /// Taken once in the constructor from the last observed location. It is only used when
        /// recording a new catch, and may be null, in which case null coordinates are passed.
        /// </summary>
        private MvxGeoLocation _catchLocation;
        /// <summary>
        /// Set in Prepare, so a new catch is timestamped when the screen is prepared rather than
        /// when it is saved.
        /// </summary>
        private DateTimeOffset _catchTime;

        private byte[] _catchPhoto ;

        private readonly MvxInteraction _interactionPresentPhotoSourceOptions = new MvxInteraction();
        private readonly ISpeciesDataService _speciesDataService;
        private readonly CurrentGearService _currentGearService;
        private readonly UserRigDataService _userRigDataService;
        private readonly UserLureDataService _userLureDataService;
        private readonly UserBaitDataService _userBaitDataService;
        private readonly UserFlyDataService _userFlyDataService;
        private readonly ICatchDataService _catchDataService;
        private readonly MediaService _mediaService;
        private readonly IBadgesService _badgesService;
        private readonly ChallengeDataService _challengeService;
        private readonly ILocationService _locationService;
        private readonly MessageListener<SelectedSpeciesMessage> _selectedSpeciesSubscription = new MessageListener<SelectedSpeciesMessage>();
        private List<CatchFishItem> _items;
        private bool _isEditing;
        /// <summary>
        /// Set in Prepare(Params) for new catches started from a notification or a quick/repeat
        /// add. ViewAppeared consumes it to open the camera once.
        /// </summary>
        private bool PresentCamera { get; set; } = false;

        public string Title => IsEditing ? "EDIT CATCH" : "NEW CATCH";
        public bool IsVisible { get; private set; }
        public IMvxInteraction InteractionPresentPhotoSourceOptions => _interactionPresentPhotoSourceOptions;
        public IMvxInteraction<RecordTheWeight> InteractionWeight => _interactionWeight;
        public IMvxInteraction<RecordTheLength> InteractionLength => _interactionLength;
        public IMvxInteraction<RecordTheNotes> InteractionNotes => _interactionNotes;
        public Catch Catch { get; private set; }
        /// <summary>
        /// Holds the notes, gear snapshot and photo file name. Notes and gear are edited here
        /// rather than on Catch, and SaveCatch reads them from here.
        /// </summary>
        private Waypoint CatchWaypoint { get; set; }

        public CatchFishViewModel()
        {
            _speciesDataService = Mvx.IoCProvider.Resolve<ISpeciesDataService>() ?? throw new ArgumentNullException(nameof(ISpeciesDataService));
            _currentGearService = Mvx.IoCProvider.Resolve<CurrentGearService>() ?? throw new ArgumentNullException(nameof(CurrentGearService));
            _userRigDataService = Mvx.IoCProvider.Resolve<UserRigDataService>() ?? throw new ArgumentException(nameof(UserRigDataService));
            _userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService>() ?? throw new ArgumentNullException(nameof(UserLureDataService));
            _userBaitDataService = Mvx.IoCProvider.Resolve<UserBaitDataService>() ?? throw new ArgumentException(nameof(UserBaitDataService));
            _userFlyDataService = Mvx.IoCProvider.Resolve<UserFlyDataService>() ?? throw new ArgumentNullException(nameof(UserFlyDataService));
            _catchDataService = Mvx.IoCProvider.Resolve<ICatchDataService>() ?? throw new ArgumentNullException(nameof(ICatchDataService));
            _mediaService = Mvx.IoCProvider.Resolve<MediaService>() ?? throw new ArgumentNullException(nameof(MediaService));
            _badgesService = Mvx.IoCProvider.Resolve<IBadgesService>() ?? throw new ArgumentNullException(nameof(IBadgesService));
            _challengeService = Mvx.IoCProvider.Resolve<ChallengeDataService>() ?? throw new ArgumentNullException(nameof(ChallengeDataService));
            _locationService = Mvx.IoCProvider.Resolve<ILocationService>() ?? throw new ArgumentNullException(nameof(ILocationService));

            // Read once at construction. Later location updates do not move the catch.
            _catchLocation = _locationService.LastObservedLocation;
        }

        public List<CatchFishItem> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public bool IsEditing
        {
            get => _isEditing;
            // Title is derived from IsEditing, so both change notifications are raised together.
            private set
            {
                _isEditing = value;
                RaisePropertyChanged(nameof(IsEditing));
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Picks update or insert from Catch.Id: an existing id is updated in place, and a null id
        /// records a new catch at the stored location and time. On failure it shows the message and
        /// returns without closing, so the user stays on the screen with their input. Badges and
        /// the background challenge update run only after a successful branch, and the close with
        /// Saved true comes last.
        /// </summary>
        private async Task SaveCatch()
        {
            // Save Catch
            if (Catch?.Id != null)
            {
                // Weight and length come from the row items, which may be null when never entered,
                // while notes and gear come from the waypoint.
                var saveResult = TripService.UpdateCatch((int) Catch.Id, CatchWaypoint.Notes, _weightItem?.FieldValue, _lengthItem?.FieldValue, Catch.SubSpeciesId, CatchPhoto, CatchWaypoint.GearSnapshot);

                if (saveResult.Failure)
                {
                    InvokeShowMessage("Error updating catch", saveResult.FailureMessage);
                    return;
                }
            }
            else if (Catch != null && Catch.Id == null)
            {
                var newCatchResult = TripService.RecordCatch((decimal?) _catchLocation?.Coordinates.Latitude, (decimal?) _catchLocation?.Coordinates.Longitude, CatchWaypoint.Notes, _weightItem?.FieldValue, _lengthItem?.FieldValue, _catchTime, Catch.SubSpeciesId, _catchPhoto, WaypointSource.MapTap, gearSnapshot: CatchWaypoint.GearSnapshot);

                if (newCatchResult.Failure)
                {
                    InvokeShowMessage("Failed to record catch", newCatchResult.FailureMessage);
                    return;
                }
            }

            // Runs before closing so the snapshot just saved is what badges are evaluated against.
            // The challenge update is fired on a pool thread and its task is not awaited.
            _badgesService.CatchSaved(CatchWaypoint.GearSnapshot);
            Task.Run(() => _challengeService.UpdateInProgressChallenges()).Ignore();

            await NavigationService!.Close(this, new Result {Saved = true});
        }

        /// <summary>
        /// Closing without saving: for a catch that is not being edited, the catch and its waypoint
        /// are deleted. A delete failure is only logged, and the screen still closes with Saved
        /// false.
        /// </summary>
        protected override Task CloseAsync()
        {
            if (!IsEditing)
            {
                var deleteResult = _catchDataService.DeleteCatch(Catch, CatchWaypoint);

                if (deleteResult.Failure)
                {
                    LoggingService.LogServiceResult(deleteResult);
                }
            }

            return NavigationService!.Close(this, new Result { Saved = false });
        }

        public IMvxAsyncCommand SaveCatchCommand => new MvxAsyncCommand(SaveCatch);

        public byte[] CatchPhoto
        {
            get => _catchPhoto;
            set => SetProperty(ref _catchPhoto, value);
        }
        
        /// <summary>
        /// MvvmCross calls this before Prepare(Params), so these defaults exist even when no catch
        /// is passed or its waypoint fails to load.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            _catchTime = DateTimeOffset.Now;
            Catch = new Catch();
            CatchWaypoint = new Waypoint();
            _interactionWeight = new MvxInteraction<RecordTheWeight>();
            _interactionLength = new MvxInteraction<RecordTheLength>();
            _interactionNotes =  new MvxInteraction<RecordTheNotes>();
            _speciesItem = new CatchFishItem<string>("Species:", "—", SelectSpecies, null);
            // The species picker reports its choice through this message rather than a navigation
            // result.
            _selectedSpeciesSubscription.Subscribe(HandleSelectedSpecies);
        }

        /// <summary>
        /// With no catch, the waypoint gets the current gear, and Catch stays the empty one from
        /// Prepare, whose null Id makes SaveCatch record a new catch. With a catch, its waypoint is
        /// loaded. If loading fails, the empty waypoint from Prepare remains, but Catch, IsEditing
        /// and the photo lookup still proceed.
        /// </summary>
        public void Prepare(Params data)
        {
            if (data.Catch == null)
            {
                // Blocks on the async gear lookup, because Prepare is synchronous.
                CatchWaypoint.GearSnapshot = _currentGearService.GetCurrentGear().Result;
            }
            else
            {
                // Load the waypoint for the catch
                var waypointResult = WaypointDataService.GetWaypoint(data.Catch.WaypointId);
                
                if (waypointResult.Failure || waypointResult.Payload == null)
                {
                    LoggingService.LogServiceResult(waypointResult, $"Failed to load waypoint with id {data.Catch.WaypointId} from catch with id {data.Catch.Id}");
                }
                else
                {
                    CatchWaypoint = waypointResult.Payload;
                    
                    // Only new catches whose waypoint has a source are checked. The four listed
                    // sources open the camera on first appearance, and every other source does
                    // not.
                    if (data.IsNewCatch == true && CatchWaypoint.WaypointSource != null)
                    {
                        PresentCamera = CatchWaypoint.WaypointSource switch
                        {
                            (int)WaypointSource.AddCatchNotification => true,
                            (int)WaypointSource.AddCatchRepeatNotification => true,
                            (int)WaypointSource.AddCatchRepeat => true,
                            (int)WaypointSource.AddCatchQuick => true,
                            _ => false
                        };
                    }
                }
                // Each read of data.Catch deserializes the bundle again, so the catch assigned
                // here is a separate instance from the ones read above.
                Catch = data.Catch;
                // IsNewCatch defaults to false, so a passed catch is treated as an edit unless the
                // caller sets it.
                IsEditing = !data.IsNewCatch;
                
                // The photo is loaded only when the waypoint names a file. A failed load leaves
                // CatchPhoto null without any message.
                if (!string.IsNullOrWhiteSpace(CatchWaypoint.PhotoFileName))
                {
                    var photoResult = _mediaService.GetUserPhotoData(CatchWaypoint.PhotoFileName);
                    
                    if (photoResult.Success)
                    {
                        CatchPhoto = photoResult.Payload;
                    }
                }
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Starts from the placeholder shown by the row made in Prepare. It is replaced only if
            // the catch has a sub-species id and the lookup succeeds.
            var speciesName = _speciesItem.FieldValue;
            
            if (Catch.SubSpeciesId.HasValue)
            {
                var subSpeciesResult = _speciesDataService.GetSubSpecies(Catch.SubSpeciesId.Value);

                if (subSpeciesResult.Success)
                {
                    speciesName = subSpeciesResult.Payload.Name;
                }
            }

            _speciesItem = new CatchFishItem<string>("Species:", speciesName, SelectSpecies, null);
            // Blank or whitespace-only notes are shown as a dash.
            var theNotes = string.IsNullOrWhiteSpace(CatchWaypoint.Notes) ? "—" : CatchWaypoint.Notes;
            _notesItem = new CatchFishItem<string>("Notes:", theNotes, RecordNotes, null);

            // Values are stored with the invariant culture; one stored with the device's culture
            // is still read. A missing or unparsable stored weight leaves the field empty instead
            // of showing zero.
            var success = decimal.TryParse(Catch.Weight, NumberStyles.Float, CultureInfo.InvariantCulture, out var weight) || decimal.TryParse(Catch.Weight, out weight);
            // Example: a stored "5.75" parses to 5.75 and fills the row. A null Weight fails both
            // parses, and the row gets null.
            _weightItem = new CatchFishWeightItem(success ? weight : (decimal?) null, RecordWeight);

            success = decimal.TryParse(Catch.Length, NumberStyles.Float, CultureInfo.InvariantCulture, out var length) || decimal.TryParse(Catch.Length, out length);
            _lengthItem = new CatchFishLengthItem(success ? length : (decimal?) null, RecordLength);

            // An edited catch shows the gear recorded in its own snapshot. A new catch shows
            // whatever gear is currently selected.
            _tackleItem = new CatchFishItem<string>("Gear:", IsEditing ? _currentGearService.GetTackleStringForSnapshot(CatchWaypoint.GearSnapshot) : _currentGearService.AllGearString, SelectGear);

            // The order here is the order the rows appear in. Each row keeps a reference to its
            // item field, so later FieldValue updates show up without rebuilding the list.
            Items = new List<CatchFishItem>
            {
                _speciesItem,
                _weightItem,
                _lengthItem,
                _tackleItem,
                _notesItem,
            };
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            IsVisible = true;
            if (PresentCamera)
            {
                // Cleared before running the command, so later appearances do not reopen the
                // camera.
                PresentCamera = false;
                PhotoSourceSelectedCommand.Execute(PhotoSource.Camera);
            }
        }

        private void HandleSelectedSpecies(SelectedSpeciesMessage message)
        {
            // Only the first selected species is used. First throws if the message carries an
            // empty list.
            var selectedSpecies = message.SelectedSpecies.First();
            Catch.SubSpeciesId = selectedSpecies.Id;
            _speciesItem.FieldValue = selectedSpecies.Name;
        }
        
        public override void ViewDisappearing()
        {
            IsVisible = false;
            base.ViewDisappearing();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Stops species messages once the view is gone, so a later picker selection cannot
            // change this catch.
            _selectedSpeciesSubscription.Unsubscribe();
        }

        private IMvxCommand SelectSpecies => new MvxAsyncCommand(async () =>
        {
            // Opens the picker in caught mode with nothing preselected. The bundle travels as JSON
            // inside the shim, and the answer arrives later through HandleSelectedSpecies.
            var bundle = new SelectSpeciesViewModel.InitBundle
            {
                Mode = SelectSpeciesViewModel.Mode.Caught,
                SelectedSpecies = new List<SubSpecies>()
            };
            await ShowViewModelAsync<SelectSpeciesViewModel, InitBundleShim>(new InitBundleShim { Json = bundle.Serialize() });
        });

        private IMvxCommand RecordWeight => new MvxCommand(() =>
        {
            // The view handles the interaction and calls Callback with the decimal entered. The
            // catch stores it as an invariant-culture string, which matches the first parse
            // Initialize tries.
            var request = new RecordTheWeight("Record Weight", "Please enter catch weight in lbs.", "Weight in lbs (ex: 5.75)")
            {
                Callback = weight =>
                {
                    weight = Trimvalue(weight);
                    Catch.Weight = weight.ToString(CultureInfo.InvariantCulture);
                    _weightItem.FieldValue = weight;
                }
            };
            _interactionWeight.Raise(request);
        });

        private IMvxCommand RecordLength => new MvxCommand(() =>
        {
            // Same flow as weight, but for inches. Length uses the same clamp, so it is also
            // bounded at 10000.
            var request = new RecordTheLength("Record Length", "Please enter the length in inches.", "Length in inches (ex: 9.75)")
            {
                Callback = len =>
                {
                    len = Trimvalue(len);
                    Catch.Length = len.ToString(CultureInfo.InvariantCulture);
                    _lengthItem.FieldValue = len;
                }
            };
            _interactionLength.Raise(request);
        });

        /// <summary>
        /// Clamps into 0..10000, then rounds to three decimals. Examples: -2 gives 0, 12000 gives
        /// 10000, and 5.12349 gives 5.123.
        /// </summary>
        private decimal Trimvalue(decimal val)
        {
            //make sure we don't save a value greater than 10000.000 (10000 lbs?!)
            val = Math.Min(10000, val);
            //make sure we don't save negative values
            val = Math.Max(0, val);
            //round it out to 3 decimal places of precision
            return Math.Round(val, 3);
        }
        
        private IMvxCommand RecordNotes => new MvxCommand(() =>
        {
            var request = new RecordTheNotes("Record Notes", "Please enter notes.", "Notes")
            {
                Callback = notes =>
                {
                    // Notes live on the waypoint, not on Catch, which is why SaveCatch passes
                    // CatchWaypoint.Notes.
                    CatchWaypoint.Notes = notes;
                    _notesItem.FieldValue = notes;
                }
            };
            _interactionNotes.Raise(request);
        });

        /// <summary>
        /// Preselects the gear from the waypoint's snapshot when there is one, otherwise from the
        /// current gear service. A null result, from a cancelled picker, changes nothing.
        /// </summary>
        public IMvxAsyncCommand SelectGear => new MvxAsyncCommand(async () =>
        {
            SelectGearNavigationBundle navigationBundle = null;
            
            if (CatchWaypoint?.GearSnapshot != null)
            {
                // Editing a catch without a trip running or editing a catch that isn't from an active trip
                navigationBundle = new SelectGearNavigationBundle(CatchWaypoint.GearSnapshot.UserRigReference?.Id, CatchWaypoint.GearSnapshot.UserLureReference?.Id, CatchWaypoint.GearSnapshot.UserBaitReference?.Id, CatchWaypoint.GearSnapshot.UserFlyReference?.Id);
            }
            else
            {
                navigationBundle = new SelectGearNavigationBundle(_currentGearService.UserRigId, _currentGearService.UserLureId, _currentGearService.UserBaitId, _currentGearService.UserFlyId);
            }
            
            var result = await ShowViewModelForResult<SelectGearViewModel, SelectGearNavigationBundle, SelectGearResult>(navigationBundle);

            if (result != null)
            {
                // Throw these new selections into the current gear service
                var newRigId = result.UserRig?.Id;
                var newRigName = result.UserRig?.GetDisplayName();
                var newLureId = result.UserLure?.Id;
                var newLureName = result.UserLure?.GetDisplayName();
                var newBaitId = result.UserBait?.Id;
                var newBaitName = result.UserBait?.GetDisplayName();
                var newFlyId = result.UserFly?.Id;
                var newFlyName = result.UserFly?.GetDisplayName();

                GearSnapshot gearSnapshot;
                string gearString;

                // A new catch during a running trip also changes the trip's current gear, and the
                // snapshot and label are then read back from the service. Only one of lure, bait
                // or fly is selected, in that priority order. If none was chosen, the tackle is
                // cleared.
                if (!IsEditing && TripService.TripRunning)
                {
                    if (result.UserRig != null)
                    {
                        // Id.Value assumes any rig returned by the picker has an id.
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
                    else if (result.UserBait != null)
                    {
                        _currentGearService.SelectBait(result.UserBait.Id.Value, result.UserBait.GetDisplayName());
                    }
                    else if (result.UserFly != null)
                    {
                        _currentGearService.SelectFly(result.UserFly.Id.Value, result.UserFly.GetDisplayName());
                    }
                    else
                    {
                        _currentGearService.ClearTackle();
                    }

                    gearSnapshot = await _currentGearService.GetCurrentGear();
                    gearString = _currentGearService.AllGearString;
                }
                else
                {
                    // Otherwise the trip's current gear is left alone, and a snapshot is built
                    // only from the four chosen ids.
                    gearSnapshot = CurrentGearService.GearToSnapshot(newBaitId, newLureId, newFlyId, newRigId);
                    
                    // If editing a catch with a snapshot, add its connected tech references back into the gear snapshot
                    if (IsEditing && CatchWaypoint?.GearSnapshot?.ConnectedTechReferences?.Any() == true)
                    {
                        gearSnapshot.AllGear.AddRange(CatchWaypoint.GearSnapshot.ConnectedTechReferences);
                    }
                    
                    gearString = CurrentGearService.GearToString(newRigName, newBaitName, newLureName, newFlyName);
                }

                // The new snapshot replaces the waypoint's and is what SaveCatch stores. The row
                // label is updated to match.
                CatchWaypoint.GearSnapshot = gearSnapshot;
                _tackleItem.FieldValue = gearString;
            }
        });

        /// <summary>
        /// Only asks the view to present photo source choices. The chosen source is handled by
        /// PhotoSourceSelectedCommand.
        /// </summary>
        public IMvxCommand CameraButtonTapCommand => new MvxCommand(_interactionPresentPhotoSourceOptions.Raise);

        public IMvxCommand SaveNewPhotoCommand => new MvxCommand<byte[]>(SaveNewPhoto);

        private void SaveNewPhoto(byte[] data)
        {
            CatchPhoto = data;
        }

        private void DeletePhoto()
        {
            CatchPhoto = null;
        }

        public IMvxAsyncCommand OpenPhotoCommand => new MvxAsyncCommand(OpenPhoto);

        /// <summary>
        /// A null navigation result counts as PhotoAction.None and leaves the photo as it was.
        /// Delete clears it, and Edit replaces it with the returned data.
        /// </summary>
        private async Task OpenPhoto()
        {
            var bundle = new EditablePhotoBundle(CatchPhoto, true, true);
            var editablePhotoResult = await ShowViewModelForResult<EditablePhotoViewModel, EditablePhotoBundle, EditablePhotoNavigationResult>(bundle);
            var result = editablePhotoResult;
            var action = result?.Action ?? PhotoAction.None;
            
            switch (action)
            {
                case PhotoAction.Delete:
                    DeletePhoto();
                    break;
                case PhotoAction.Edit:
                    SaveNewPhoto(editablePhotoResult.PhotoData);
                    break;
            }
        }

        /// <summary>
        /// Camera and gallery each need their own permission, and a denial shows a message and
        /// keeps the current photo. Any other source skips the permission checks. Whatever
        /// SelectPhoto returns replaces CatchPhoto.
        /// </summary>
        public IMvxAsyncCommand<PhotoSource> PhotoSourceSelectedCommand => new MvxAsyncCommand<PhotoSource>(async source =>
        {
             if (source == PhotoSource.Camera)
             {
                 var hasCameraAccess = await PermissionsHelper.CheckOrRequest(Permission.Camera);
                 
                 if (hasCameraAccess != PermissionStatus.Granted)
                 {
                     InvokeShowMessage(ErrorTitle, "Camera access permission is required to take a photo.");
                     return;
                 }
             }
             else if (source == PhotoSource.Gallery)
             {
                 var hasGalleryAccess = await PermissionsHelper.CheckOrRequest(Permission.Photos);
                 
                 if (hasGalleryAccess != PermissionStatus.Granted)
                 {
                     InvokeShowMessage(ErrorTitle, "Gallery access permission is required to add a photo.");
                     return;
                 }
             }

             CatchPhoto = await SelectPhoto(source);
        });

        /// <summary>
        /// Part of the IMvxViewModel result contract and set by the navigation service.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Decimal input request, so the view must return a parsed number to Callback.
        /// </summary>
        public class RecordTheWeight : UserInputRequest<decimal>
        {
            public RecordTheWeight(string title, string message, string placeholder) : base(title, message, placeholder)
            {}
        }

        public class RecordTheLength : UserInputRequest<decimal>
        {
            public RecordTheLength(string title, string message, string placeholder) : base(title, message, placeholder)
            {}
        }

        /// <summary>
        /// Free-text request whose string result becomes the waypoint notes.
        /// </summary>
        public class RecordTheNotes : UserInputRequest<string>
        {
            public RecordTheNotes(string title, string message, string placeholder) : base(title, message, placeholder)
            {}
        }

        /// <summary>
        /// Navigation bundle. The catch is kept as a JSON string in Data, while IsNewCatch is a
        /// plain property with a default of false.
        /// </summary>
        public class Params : MvxBundle
        {
            public Catch Catch
            {
                // Deserializes on every read, so each access returns a fresh Catch, and a missing
                // key yields null.
                get => Data.ContainsKey(nameof(Catch)) ? JsonConvert.DeserializeObject<Catch>(Data[nameof(Catch)]) : null;
                set
                {
                    // Assigning null stores nothing. The key stays absent, and the getter returns
                    // null.
                    if (value == null)
                        return;
                    var settings = new JsonSerializerSettings()
                    {
                        TypeNameHandling = TypeNameHandling.All
                    };
                    Data[nameof(Catch)] = JsonConvert.SerializeObject(value, settings);
                }
            }
            
            public bool IsNewCatch { get; set; } = false;
        }

        public class Result
        {
            /// <summary>
            /// True only when SaveCatch closes the screen, and false when CloseAsync does.
            /// </summary>
            public bool Saved { get; set; }
        }
    }
}
