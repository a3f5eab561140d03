/*
 * Shows one catch on top of the shared waypoint-details screen. Prepare takes the catch from the
 * navigation bundle and fills the length, weight and gear rows on a background task. The gear rows
 * come from the waypoint's gear snapshot: at most one rig and at most one tackle item are loaded
 * through the user gear services, and each is wrapped in a one-item category view model. While the
 * view exists it listens for the catch edit screen closing, then reloads the waypoint and the
 * catch from storage. Closing saves edited notes and pin state together with the catch, and
 * sharing builds a link and notifies the badge service.
 */
using MvvmCross;
using MvvmCross.Navigation.EventArguments;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.Common;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using System;
using System.ComponentModel;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ServiceDefinition.Data;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class CatchDetailsViewModel : BaseWaypointDetailsViewModel
    {
        /// <summary>
        /// The catch being shown. It is set in Prepare, replaced after a reload when the edit
        /// screen closes, and handed to save, delete and edit.
        /// </summary>
        private Catch _catch;

        private readonly WaypointDataService _waypointDataService;

        private readonly ICatchDataService _catchDataService;

        private readonly UserRigDataService _userRigDataService;
        private readonly UserLureDataService _userLureDataService;
        private readonly UserBaitDataService _userBaitDataService;
        private readonly UserFlyDataService _userFlyDataService;

        private readonly IBadgesService _badgesService;

        /// <summary>
        /// Length and Weight start as the shared placeholder and keep it when the catch has no
        /// value for them; only PopulateCatchData sets them.
        /// </summary>
        private string _length = DefaultItemBase.DefaultValue;
        public string Length
        {
            get => _length;
            private set => SetProperty(ref _length, value);
        }

        private string _weight = DefaultItemBase.DefaultValue;
        public string Weight
        {
            get => _weight;
            private set => SetProperty(ref _weight, value);
        }

        /// <summary>
        /// Single-item category for whichever tackle kind the snapshot references; null when the
        /// snapshot names no lure, bait or fly.
        /// </summary>
        private UserGearTackleCategoryItemViewModel _userTackleItemViewModel;
        public UserGearTackleCategoryItemViewModel UserTackleItemViewModel
        {
            get => _userTackleItemViewModel;
            private set => SetProperty(ref _userTackleItemViewModel, value);
        }

        /// <summary>
        /// Single-item rod combo category, set to null when the snapshot has no rig id.
        /// </summary>
        private UserGearRodComboCategoryItemViewModel _userRigItemViewModel;
        public UserGearRodComboCategoryItemViewModel UserRigItemViewModel
        {
            get => _userRigItemViewModel;
            private set => SetProperty(ref _userRigItemViewModel, value);
        }

        public CatchDetailsViewModel(WaypointDataService waypointDataService, ICatchDataService catchDataService,
            UserRigDataService userRigDataService,
            UserLureDataService userLureDataService,
            UserBaitDataService userBaitDataService,
            UserFlyDataService userFlyDataService,
            IBadgesService badgesService)
        {
            _waypointDataService = waypointDataService;
            _catchDataService = catchDataService;

            // Only the four gear services and the badge service are null-checked here; the
            // waypoint and catch services are stored as given.
            _userRigDataService = userRigDataService ?? throw new ArgumentNullException(nameof(UserRigDataService));
            _userLureDataService = userLureDataService ?? throw new ArgumentNullException(nameof(UserLureDataService));
            _userBaitDataService = userBaitDataService ?? throw new ArgumentNullException(nameof(UserBaitDataService));
            _userFlyDataService = userFlyDataService ?? throw new ArgumentNullException(nameof(UserFlyDataService));

            _badgesService = badgesService ?? throw new ArgumentNullException(nameof(badgesService));
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Paired with the removal in ViewDestroy, so a destroyed view model is no longer
            // called on later navigation.
            NavigationService.WillClose += HandleNavigationBeforeClose;
        }

        /// <summary>
        /// Runs for every close but acts only when the closing view model is CatchFishViewModel,
        /// the screen EditItem opens. The waypoint is reloaded first so that PopulateCatchData
        /// reads the refreshed gear snapshot. If the waypoint fetch fails, the catch is still
        /// reloaded against the old waypoint.
        /// </summary>
        private void HandleNavigationBeforeClose(object sender, IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is CatchFishViewModel)
            {
                Task.Run(() =>
                {
                    var waypointResult = _waypointDataService.GetWaypoint(Waypoint.Id.Value);
                    if (waypointResult.Success)
                    {
                        Waypoint = waypointResult.Payload;
                        PopulateWaypointData();

                        // Clears the image when the reloaded waypoint has no photo file name, so a
                        // photo removed during editing stops showing.
                        if (string.IsNullOrWhiteSpace(Waypoint.PhotoFileName))
                        {
                            ImageData = null;
                        }
                    }

                    // Requires the catch to have an id, since Id.Value throws inside the task
                    // otherwise.
                    var catchResult = _catchDataService.GetCatch(_catch.Id.Value);
                    if (catchResult.Success)
                    {
                        _catch = catchResult.Payload;
                        PopulateCatchData();
                    }
                });
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            NavigationService.WillClose -= HandleNavigationBeforeClose;
        }

        /// <summary>
        /// The bundle must be a CatchWaypointDetailsBundle: with the as-cast, any other type gives
        /// null and reading Catch throws. Population runs on a background task, so Prepare returns
        /// before the gear lookups finish.
        /// </summary>
        public override void Prepare(WaypointDetailsBundle data)
        {
            base.Prepare(data);

            var bundle = data as CatchWaypointDetailsBundle;
            _catch = bundle.Catch;
            Task.Run(() => PopulateCatchData());
        }

        /// <summary>
        /// Appends units to the stored text, for example a length of "22" becomes "22 in" and a
        /// weight of "4.5" becomes "4.5 lb". Blank values leave the earlier text in place. Any
        /// exception is logged and swallowed, so rows after the failing step are not updated.
        /// </summary>
        private void PopulateCatchData()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_catch.Length))
                {
                    Length = _catch.Length + " in";
                }

                if (!string.IsNullOrWhiteSpace(_catch.Weight))
                {
                    Weight = _catch.Weight + " lb";
                }

                // The rig row is decided independently of the tackle row; both can be shown
                // together.
                if (Waypoint.GearSnapshot?.UserRigReference?.Id != null)
                {
                    LoadUserRig(Waypoint.GearSnapshot.UserRigReference.Id);
                }
                else
                {
                    UserRigItemViewModel = null;
                }

                // Lure wins over bait, and bait over fly. Only the first id found is loaded, so a
                // snapshot holding both a bait and a fly id shows just the bait.
                if (Waypoint.GearSnapshot?.UserLureReference?.Id != null)
                {
                    LoadUserLure(Waypoint.GearSnapshot.UserLureReference.Id);
                }
                else if (Waypoint.GearSnapshot?.UserBaitReference?.Id != null)
                {
                    LoadUserBait(Waypoint.GearSnapshot.UserBaitReference.Id);
                }
                else if (Waypoint.GearSnapshot?.UserFlyReference?.Id != null)
                {
                    LoadUserFly(Waypoint.GearSnapshot.UserFlyReference.Id);
                }
                else
                {
                    UserTackleItemViewModel = null;
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
            }
        }

        /// <summary>
        /// On a failed lookup the error is logged and the previous rig row stays as it was. The
        /// category name falls back to "Rod Combo" when the rod, its gear or its category is null.
        /// </summary>
        private void LoadUserRig(int id)
        {
            var result = _userRigDataService.Get(id);
            if (result.Success)
            {
                var userRig = result.Payload;
                // The palette is passed as a function, so the item reads ColorPalette when it
                // calls it rather than at construction.
                var userRigItem = new UserGearRodComboItemViewModel(userRig, null, () => ColorPalette);

                UserRigItemViewModel = new UserGearRodComboCategoryItemViewModel(userRig.UserRod?.Rod?.GearCategory?.Name ?? "Rod Combo", new[] { userRigItem });
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserRig with id {id}");
            }
        }

        private void LoadUserLure(int id)
        {
            var result = _userLureDataService.Get(id);
            if (result.Success)
            {
                var userLure = result.Payload;
                var userTackleItem = new UserGearTackleItemViewModel(userLure, null, () => ColorPalette);

                // A null Lure throws here, which PopulateCatchData catches and logs. A missing
                // category passes a null name to the category view model.
                var categoryName = userLure.Lure.GearCategory?.Name;
                UserTackleItemViewModel = new UserGearTackleCategoryItemViewModel(categoryName, new[] { userTackleItem });
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserLure with id {id}");
            }
        }

        /// <summary>
        /// Follows the same pattern as LoadUserLure, reading the category from the bait; a failed
        /// lookup is logged and leaves the tackle row unchanged.
        /// </summary>
        private void LoadUserBait(int id)
        {
            var result = _userBaitDataService.Get(id);
            if (result.Success)
            {
                var userBait = result.Payload;
                var userTackleItem = new UserGearTackleItemViewModel(userBait, null, () => ColorPalette);

                var categoryName = userBait.Bait.GearCategory?.Name;
                UserTackleItemViewModel = new UserGearTackleCategoryItemViewModel(categoryName, new[] { userTackleItem });
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserBait with id {id}");
            }
        }

        /// <summary>
        /// Follows the same pattern as LoadUserLure, reading the category from the fly; a failed
        /// lookup is logged and leaves the tackle row unchanged.
        /// </summary>
        private void LoadUserFly(int id)
        {
            var result = _userFlyDataService.Get(id);
            if (result.Success)
            {
                var userFly = result.Payload;
                var userTackleItem = new UserGearTackleItemViewModel(userFly, null, () => ColorPalette);

                var categoryName = userFly.Fly.GearCategory?.Name;
                UserTackleItemViewModel = new UserGearTackleCategoryItemViewModel(categoryName, new[] { userTackleItem });
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserFly with id {id}");
            }
        }

        /// <summary>
        /// Saves only when the user edited details and a waypoint is loaded. A notes-too-long alert
        /// cancels the close, and a failed save shows a message and keeps the screen open. Notes
        /// are trimmed first, so "  near dock " is stored as "near dock".
        /// </summary>
        protected override async Task CloseAsync()
        {
            if (UserEditedDetails && Waypoint != null)
            {
                if (await AlertIfNotesTooLong())
                {
                    return;
                }

                Waypoint.Notes = Notes?.Trim();
                Waypoint.Pinned = IsPinnedToMap;

                // The catch and its waypoint are saved in one call.
                var saveResult = CatchDataService.SaveCatch(_catch, Waypoint);
                if (saveResult.Failure)
                {
                    InvokeShowMessage("Failed to save waypoint", saveResult.FailureMessage);
                    return;
                }
            }

            // Tells the caller whether a type edit was requested or the item was deleted.
            var result = new WaypointDetailsNavigationResult(IsEditTypeRequested, WasDeleted);
            await NavigationService.Close(this, result);
        }

        /// <summary>
        /// Deletes the catch together with its waypoint through the catch service.
        /// </summary>
        protected override ServiceResult DeleteItem() => CatchDataService.DeleteCatch(_catch, Waypoint);

        /// <summary>
        /// Opens the catch edit screen; when that screen closes, HandleNavigationBeforeClose
        /// reloads the data shown here.
        /// </summary>
        protected override async Task EditItem()
        {
            await this.ShowViewModelAsync<CatchFishViewModel, CatchFishViewModel.Params>(new CatchFishViewModel.Params()
            {
                Catch = _catch
            });
        }

        protected override string EditItemTitle => "Edit Catch";

        /// <summary>
        /// The permalink id is fetched first, then the share link; either failure throws
        /// WaypointShareException to the caller. The permalink payload is parsed as a Guid only
        /// when the friends callback runs. The badge service is notified only when the share result
        /// reports Shared.
        /// </summary>
        protected override async Task Share()
        {
            var getPermalinkResult = await _waypointDataService.GetPermalinkIdForWaypoint(Waypoint);
            if (getPermalinkResult.Failure)
                throw new WaypointShareException(getPermalinkResult.FailureMessage);

            var getShareLinkResult = await _catchDataService.GetShareLinkForCatchWaypoint(Waypoint);
            if (getShareLinkResult.Failure)
                throw new WaypointShareException(getShareLinkResult.FailureMessage);
            var shareLink = getShareLinkResult.Payload;
            var shareService = Mvx.IoCProvider.Resolve<IShareService>();
            var shareSubject = GetUserDisplayName() + " has shared a catch with you on ZALDEVAN";
            var shareText = GetUserDisplayName() + " has shared a catch with you on ZALDEVAN. Click here to access: " + shareLink;
            var shareParams = new ShareParams(shareSubject, shareText, shareLink, (friends) =>
                ApiService.ShareToFriends(Guid.Parse(getPermalinkResult.Payload), JalvoTro.Shared.Enums.SharedPageTypeEnum.Catch, friends)  );
            var shareResult = await this.ShowViewModelForResult<ShareViewModel, ShareParams, ShareResult>(shareParams);

            if (shareResult.Shared)
            {
                //The user shared this waypoint, check for the badge.
                _badgesService.CatchShared(null);
            }
        }
    }
}
