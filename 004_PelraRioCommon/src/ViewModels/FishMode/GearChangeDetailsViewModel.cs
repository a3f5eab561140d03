/*
 * Shows the gear recorded on a fishing waypoint and lets the user replace it. Prepare reads the
 * waypoint's gear snapshot into nullable ids and calls one Load method per gear kind, and each
 * Load method fetches the record from its data service and wraps it in a category item view model
 * the view binds to. One rig and at most one tackle item are shown, and tackle is chosen in the
 * order lure, then bait, then fly. Editing opens the gear selection screen, rebuilds the ids and
 * items from its result, writes a new snapshot, saves the waypoint and notifies the badge service.
 * CloseAsync saves edited notes and the pinned flag before the base close.
 */
using System;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MoreLinq;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Domain;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class GearChangeDetailsViewModel : BaseWaypointDetailsViewModel
    {
        /// <summary>
        /// Services are resolved from the IoC container when the view model is constructed.
        /// </summary>
        private readonly UserRigDataService _userRigDataService = Mvx.IoCProvider.Resolve<UserRigDataService> ();
        private readonly UserLureDataService _userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService> ();
        private readonly UserBaitDataService _userBaitDataService = Mvx.IoCProvider.Resolve<UserBaitDataService> ();
        private readonly UserFlyDataService _userFlyDataService = Mvx.IoCProvider.Resolve<UserFlyDataService> ();
        private readonly CurrentGearService _currentGearService = Mvx.IoCProvider.Resolve<CurrentGearService> ();
        private readonly IBadgesService _badgesService = Mvx.IoCProvider.Resolve<IBadgesService> ();

        /// <summary>
        /// Ids of the gear on screen. Prepare and SelectNewGear set at most one of the lure, bait
        /// and fly ids, and these ids are passed back to the selection screen on edit.
        /// </summary>
        private long? _userRigId;
        private long? _userLureId;
        private long? _userBaitId;
        private long? _userFlyId;

        private UserGearRodComboCategoryItemViewModel _userRigItemViewModel;
        private UserGearTackleCategoryItemViewModel _userTackleItemViewModel;

        public override void Prepare (WaypointDetailsBundle data)
        {
            base.Prepare (data);

            var gearSnapshot = data.Waypoint.GearSnapshot;

            // A waypoint without a snapshot shows no gear, and both item view models stay null.
            if (gearSnapshot == null) return;

            if (gearSnapshot.UserRigReference != null) {
                _userRigId = gearSnapshot.UserRigReference.Id;
                LoadUserRig ();
            }

            // Checked in priority order: a snapshot holding both a lure and a bait reference shows
            // only the lure.
            if (gearSnapshot.UserLureReference != null) {
                _userLureId = gearSnapshot.UserLureReference.Id;
                LoadUserLure ();
            } else if (gearSnapshot.UserBaitReference != null) {
                _userBaitId = gearSnapshot.UserBaitReference.Id;
                LoadUserBait ();
            } else if (gearSnapshot.UserFlyReference != null) {
                _userFlyId = gearSnapshot.UserFlyReference.Id;
                LoadUserFly ();
            }
        }

        private void LoadUserRig ()
        {
            // The stored id is a long while the service takes an int, so it is narrowed here; the
            // call returns a result whose Success decides between payload and logging.
            var request = _userRigDataService.Get ((int)_userRigId.Value);
            if (request.Success) {
                var userRig = request.Payload;
                var rodComboItem = new UserGearRodComboItemViewModel (userRig, null, () => ColorPalette);
                // Falls back to the label "Rod Combo" when the rod, its model or its category is
                // missing.
                UserRigItemViewModel = new UserGearRodComboCategoryItemViewModel (userRig.UserRod?.Rod?.GearCategory?.Name ?? "Rod Combo", new[] { rodComboItem });
            } else {
                // On failure only a log entry is written; UserRigItemViewModel keeps its current
                // value and the user sees no message.
                LoggingService.LogServiceResult(request, $"Error loading UserRig with id {_userRigId.Value}");
            }
        }

        private void LoadUserLure ()
        {
            var request = _userLureDataService.Get ((int)_userLureId.Value);
            if (request.Success) {
                var userLure = request.Payload;
                var lureItem = new UserGearTackleItemViewModel (userLure, null, () => ColorPalette);
                // The category name may be null, and that null is passed through as the label.
                UserTackleItemViewModel = new UserGearTackleCategoryItemViewModel (userLure.Lure.GearCategory?.Name, new[] { lureItem });
            } else {
                LoggingService.LogServiceResult(request, $"Error loading UserLure with id {_userLureId.Value}");
            }
        }

        private void LoadUserBait ()
        {
            var request = _userBaitDataService.Get ((int)_userBaitId.Value);
            if (request.Success) {
                var userBait = request.Payload;
                // Bait is wrapped in the same tackle item type as a lure, so one bound property
                // serves every tackle kind.
                var lureItem = new UserGearTackleItemViewModel (userBait, null, () => ColorPalette);
                UserTackleItemViewModel = new UserGearTackleCategoryItemViewModel (userBait.Bait.GearCategory?.Name, new[] { lureItem });
            } else {
                LoggingService.LogServiceResult(request, $"Error loading UserBait with id {_userBaitId.Value}");
            }
        }

        private void LoadUserFly ()
        {
            var request = _userFlyDataService.Get ((int)_userFlyId.Value);
            if (request.Success) {
                var userFly = request.Payload;
                var lureItem = new UserGearTackleItemViewModel (userFly, null, () => ColorPalette);
                UserTackleItemViewModel = new UserGearTackleCategoryItemViewModel (userFly.Fly.GearCategory?.Name, new[] { lureItem });
            } else {
                LoggingService.LogServiceResult(request, $"Error loading UserFly with id {_userFlyId.Value}");
            }
        }

        public UserGearRodComboCategoryItemViewModel UserRigItemViewModel {
            get => _userRigItemViewModel;
            set => SetProperty (ref _userRigItemViewModel, value);
        }

        public UserGearTackleCategoryItemViewModel UserTackleItemViewModel {
            get => _userTackleItemViewModel;
            set => SetProperty (ref _userTackleItemViewModel, value);
        }

        /// <summary>
        /// Resets every id and item first, so gear from the earlier selection does not survive when
        /// the new result lacks that kind.
        /// </summary>
        private void ClearGear ()
        {
            _userRigId = null;
            _userLureId = null;
            _userBaitId = null;
            _userFlyId = null;


            UserRigItemViewModel = null;
            UserTackleItemViewModel = null;
        }

        /// <summary>
        /// EditItem passes false, so edits made from this screen leave the current gear service
        /// unchanged.
        /// </summary>
        private async Task SelectNewGear (bool storeInCurrentGearService)
        {
            var bundle = new SelectGearNavigationBundle (_userRigId, _userLureId, _userBaitId, _userFlyId);
            var result = await ShowViewModelForResult<SelectGearViewModel, SelectGearNavigationBundle, SelectGearResult> (bundle);
            // A null result, as when the selection screen is closed without choosing, leaves the
            // ids, items and waypoint unchanged.
            if (result != null) {
                ClearGear ();
                // References are added in the same order as the loads: rig first, then at most one
                // tackle item, each tagged with a type string.
                var newGearReferences = new System.Collections.Generic.List<UserGearReference> ();
                if (result.UserRig != null) {
                     _userRigId = result.UserRig.Id;
                    LoadUserRig ();
                    // The reference is added even if LoadUserRig failed, since only the id is
                    // needed here.
                    newGearReferences.Add(new UserGearReference () { Id = (int)_userRigId.Value, Type = "UserRig" });
                }

                if (result.UserLure != null) {
                    _userLureId = result.UserLure.Id;
                    LoadUserLure ();
                    newGearReferences.Add(new UserGearReference () { Id = (int)_userLureId.Value, Type = "UserLure" });
                } else if (result.UserBait != null) {
                    _userBaitId = result.UserBait.Id;
                    LoadUserBait ();
                    newGearReferences.Add(new UserGearReference () { Id = (int)_userBaitId.Value, Type = "UserBait" });
                } else if (result.UserFly != null) {
                    _userFlyId = result.UserFly.Id;
                    LoadUserFly ();
                    newGearReferences.Add(new UserGearReference () { Id = (int)_userFlyId.Value, Type = "UserFly" });
                }

                // The snapshot is replaced as a whole, e.g. picking rig 12 and fly 7 gives AllGear
                // of {12, "UserRig"} and {7, "UserFly"}.
                Waypoint.GearSnapshot = new GearSnapshot () {
                    AllGear = newGearReferences
                };

                // A failed save is told to the user, and no badge is awarded for it.
                var saveWaypointRequest = WaypointDataService.SaveWaypoint (Waypoint);
                // On failure the in-memory waypoint and the displayed items already show the new
                // gear, but the current gear and badge steps are skipped.
                if (saveWaypointRequest.Failure) {
                    LoggingService.LogServiceResult (saveWaypointRequest, $"Error updating GearSnapshot for Waypoint {Waypoint.Id}");
                    InvokeShowMessage ("Failed to save waypoint", saveWaypointRequest.FailureMessage);
                    return;
                }

                if (storeInCurrentGearService) {
                    StoreSelectionInCurrentGearService ();
                }

                // Reached only after a successful save.
                _badgesService.GearChangeSaved (Waypoint.GearSnapshot);
            }
        }

        private void StoreSelectionInCurrentGearService ()
        {
            // The name comes from the single item the matching Load method put into the category
            // view model.
            if (_userRigId.HasValue) _currentGearService.SelectRig (_userRigId.Value, UserRigItemViewModel.Items.First ().Name);
            else _currentGearService.ClearRodCombo ();

            // Uses the same lure, bait, fly priority as Prepare; with no tackle id the tackle in
            // the current gear service is cleared.
            if (_userLureId.HasValue) _currentGearService.SelectLure (_userLureId.Value, UserTackleItemViewModel.Items.First ().Name);
            else if (_userBaitId.HasValue) _currentGearService.SelectBait (_userBaitId.Value, UserTackleItemViewModel.Items.First ().Name);
            else if (_userFlyId.HasValue) _currentGearService.SelectFly (_userFlyId.Value, UserTackleItemViewModel.Items.First ().Name);
            else _currentGearService.ClearTackle ();
        }

        /// <summary>
        /// Deleting from this screen removes the whole waypoint.
        /// </summary>
        protected override ServiceResult DeleteItem () => WaypointDataService.DeleteWaypoint (Waypoint);

        protected override Task EditItem () => SelectNewGear (false);

        protected override string EditItemTitle => "Edit Gear";

        protected override async Task CloseAsync ()
        {
            // Nothing is saved unless the user edited the details; a true result from
            // AlertIfNotesTooLong cancels the close and keeps the screen open.
            if (UserEditedDetails) {
                if (await AlertIfNotesTooLong ()) return;

                // Notes are trimmed before saving; null notes stay null.
                Waypoint.Notes = Notes?.Trim ();
                Waypoint.Pinned = IsPinnedToMap;

                var saveResult = WaypointDataService.SaveWaypoint (Waypoint);
                // A failed save shows a message and returns before the base close, so the screen
                // stays open.
                if (saveResult.Failure) {
                    InvokeShowMessage ("Failed to save waypoint", saveResult.FailureMessage);
                    return;
                }
            }

            await base.CloseAsync ();
        }
    }
}
