/*
 * Drives a details screen for one piece of user gear, generic over the gear type, its data service
 * and its edit screen. Navigation first calls one of the two Prepare overloads. The record-id
 * bundle marks the gear as the user's own, to be loaded later from the local data service. The
 * shared bundle supplies the gear and its statistics directly, and it turns off edit, delete and
 * share. Initialize then loads the gear, attribute rows and image, and fills the statistics on a
 * background task; CloseAsync returns the gear and the deleted flag to the caller for the user's
 * own gear.
 */
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GearType = JalvoTro.Shared.Enums.GearType;


namespace PelraRio.Common.ViewModels.Gear.Details
{
    public abstract partial class BaseUserGearDetailsViewModel<TGear,TUserGearDataService,TEditGearViewModel> : ViewModelBase, 
        IUserGearDetailsViewModel, IMvxViewModel<GearDetailsBundle, GearDetailsResult<TGear>>, IMvxViewModel<SharedGearDetailsBundle<TGear>>
        where TGear : UserGear
        where TUserGearDataService : IUserGearDataService<TGear>
        where TEditGearViewModel : AddGearBaseViewModel<TGear>
    {
        protected readonly TUserGearDataService UserGearDataService;
        protected readonly MediaService MediaService;

        /// <summary>
        /// Resolved from the container when the instance is built, not passed in through the
        /// constructor like the data and media services.
        /// </summary>
        protected readonly IShareService ShareService = Mvx.IoCProvider.Resolve<IShareService>();
        private readonly IBadgesService _badgesService = Mvx.IoCProvider.Resolve<IBadgesService>();

        /// <summary>
        /// Holds the token for the current remote image download. GetImageData cancels and disposes
        /// the previous source before starting another, and ViewDestroy and CloseAsync cancel it.
        /// </summary>
        private CancellationTokenSource _imageDownloadCts;

        /// <summary>
        /// If this is still pending when the view finishes, ViewDestroy cancels it so anything
        /// awaiting the close is released.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Passed back to the caller inside GearDetailsResult when CloseAsync runs for the user's
        /// own gear.
        /// </summary>
        protected bool WasDeleted;

        /// <summary>
        /// Set only by the shared Prepare overload. It selects the shared branches in Initialize,
        /// statistics loading, sharing and closing.
        /// </summary>
        private bool IsSharedGear;

        private bool _showDeleteButton;
        public bool ShowDeleteButton { get => _showDeleteButton; set => SetProperty(ref _showDeleteButton, value); }

        private bool _showEditButton;
        public bool ShowEditButton { get => _showEditButton; set => SetProperty(ref _showEditButton, value); }

        private byte[] _imageData;
        public byte[] ImageData { get => _imageData; set => SetProperty(ref _imageData, value); }

        public abstract string Title { get; }

        private MvxObservableCollection<AttributeItemViewModel> _attributeViewModels = new MvxObservableCollection<AttributeItemViewModel>();
        public MvxObservableCollection<AttributeItemViewModel> AttributeViewModels { get => _attributeViewModels; set => SetProperty(ref _attributeViewModels, value); }

        /// <summary>
        /// Read whenever the attribute rows are rebuilt, after loading and after returning from
        /// edit; each key/value pair becomes one row.
        /// </summary>
        protected abstract Dictionary<string, string> GearAttributes { get; }

        private bool _showPurchaseButton;
        public bool ShowPurchaseButton { get => _showPurchaseButton; set => SetProperty(ref _showPurchaseButton, value); }

        /// <summary>
        /// With the default null value, ShowPurchaseButton stays false and OnPurchaseCommand does
        /// nothing.
        /// </summary>
        protected virtual string PurchaseUrl => null;

        /// <summary>
        /// Handed to the badges service after a successful share.
        /// </summary>
        protected abstract IEnumerable<Brand> Brands { get; }

        private string _notes;

        public string Notes
        {
            get => _notes;
            // Also raises ShouldShowNotes, so bindings refresh when an override makes it depend on
            // the notes text.
            set
            {
                SetProperty(ref _notes, value);
                RaisePropertyChanged(() => ShouldShowNotes);
            }
        }

        public virtual bool ShouldShowNotes => true;

        /// <summary>
        /// Null after a failed load. It is set by the shared Prepare overload, by LoadUserGear and
        /// on return from edit.
        /// </summary>
        protected virtual TGear UserGear { get; set; }

        protected UserGearStatisticsModel SharedGearStatistics { get; private set; }

        /// <summary>
        /// Local record id from GearDetailsBundle, used for data-service lookups, editing and
        /// statistics; it stays 0 for shared gear.
        /// </summary>
        protected int RecordId { get; private set; }

        private MvxObservableCollection<DataCell> _statisticViewModels = new MvxObservableCollection<DataCell>();
        public MvxObservableCollection<DataCell> StatisticViewModels { get => _statisticViewModels; set => SetProperty(ref _statisticViewModels, value); }

        /// <summary>
        /// Computed rather than raised on change; true only for the user's own gear when the
        /// subclass does not hide sharing.
        /// </summary>
        public bool ShowShareButton => !HideShareButton && !IsSharedGear;
        protected virtual bool HideShareButton => false;

        protected BaseUserGearDetailsViewModel(TUserGearDataService dataService, MediaService mediaService)
        {
            UserGearDataService = dataService;
            MediaService = mediaService;
        }

        /// <summary>
        /// Only records the id and the button flags; the gear itself is loaded later in Initialize.
        /// </summary>
        public void Prepare(GearDetailsBundle bundle)
        {
            RecordId = bundle.RecordId;

            ShowEditButton = bundle.EditEnabled;
            ShowDeleteButton = bundle.DeleteEnabled;
        }

        /// <summary>
        /// The gear arrives ready-made, so Initialize takes the shared branch and nothing is read
        /// from the local data service.
        /// </summary>
        public void Prepare(SharedGearDetailsBundle<TGear> bundle)
        {
            IsSharedGear = true;

            ShowEditButton = false;
            ShowDeleteButton = false;

            UserGear = bundle.UserGearItem;
            SharedGearStatistics = bundle.Statistics;
        }

        /// <summary>
        /// PurchaseUrl is read only after the gear branch finishes, so an override can compute it
        /// from the loaded UserGear.
        /// </summary>
        public override async Task Initialize()
        {
            if (!IsSharedGear)
                await InitializeForUserGear();
            else
                await InitializeForSharedGear();

            ShowPurchaseButton = !string.IsNullOrWhiteSpace(PurchaseUrl);

            // The statistics load runs fire-and-forget on the thread pool. Initialize does not
            // wait for it, and Ignore observes the task so a failure there does not surface.
            Task.Run(() => StatisticViewModels.ReplaceWith(LoadStatistics())).Ignore();

            await base.Initialize();
        }

        /// <summary>
        /// If the load fails, UserGear is null and GetImageDataForUserGear returns null, so
        /// ImageData is cleared.
        /// </summary>
        protected virtual async Task InitializeForUserGear()
        {
            LoadUserGear();

            ImageData = await GetImageDataForUserGear();
        }

        /// <summary>
        /// The gear already came from Prepare, so only the attribute rows are built. An image
        /// failure is logged and ImageData stays null.
        /// </summary>
        protected virtual async Task InitializeForSharedGear()
        {
            GearLoaded();

            try
            {
                ImageData = await GetImageDataForSharedUserGear();
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Failed to download image for shared gear");
            }
        }

        /// <summary>
        /// On failure, the notes and attribute rows are left untouched and only GearFailedToLoad
        /// runs. On success, the notes are set before the attribute rows are rebuilt.
        /// </summary>
        protected void LoadUserGear()
        {
            //Load gear
            ServiceResult<TGear> gearResult = UserGearDataService.Get(RecordId);

            if (gearResult.Failure)
            {
                UserGear = null;

                GearFailedToLoad(gearResult);

                return;
            }

            UserGear = gearResult.Payload;

            // Blank notes show a placeholder built from the display name, for example "No notes
            // for " followed by that name.
            Notes = string.IsNullOrWhiteSpace(UserGear.Notes) ? DefaultNote : UserGear.Notes;

            GearLoaded();
        }

        /// <summary>
        /// Each attribute pair becomes a row coloured with the current ColorPalette, and the rows
        /// replace the whole collection.
        /// </summary>
        private void ResetAttributeViewModels() => AttributeViewModels.ReplaceWith(GearAttributes.Select(a => new AttributeItemViewModel(a.Key, a.Value, ColorPalette)));

        /// <summary>
        /// Subclasses can override this to react differently when the data service reports a
        /// failure.
        /// </summary>
        protected virtual void GearFailedToLoad(ServiceResult<TGear> failure) => InvokeToast("Failed to load Gear");

        protected virtual void GearLoaded() => ResetAttributeViewModels();

        /// <summary>
        /// GetPreferredDisplayImage decides both the URL and whether it names a local user photo,
        /// which chooses the fetch path in GetImageData.
        /// </summary>
        private Task<byte[]> GetImageDataForUserGear()
        {
            if (UserGear == null) return Task.FromResult<byte[]>(null);

            (string imageUrl, bool isUserImage) = UserGear.GetPreferredDisplayImage();

            return GetImageData(imageUrl, isUserImage);
        }

        /// <summary>
        /// Tries the server ImageUrl first, using the token tied to the view's lifetime. An
        /// unsuccessful result falls through to the preferred display image. An exception returns
        /// null without trying that fallback, and the fallback is always fetched as a remote photo.
        /// </summary>
        private async Task<byte[]> GetImageDataForSharedUserGear()
        {
            // Try webserver image
            if (!string.IsNullOrWhiteSpace(UserGear.ImageUrl))
            {
                try
                {
                    ApiServiceResult<byte[]> result = await ApiService.GetImageDataForUrl(UserGear.ImageUrl, ViewDestroyedCancellationTokenSource.Token);

                    if (result.Success)
                        return result.Payload;
                }
                catch (Exception e)
                {
                    // Cancellation means the view was destroyed, so null is returned without
                    // logging; any other exception is logged.
                    if (e is OperationCanceledException) return null;

                    LoggingService.LogException(e, "Failed to fetch image for shared user gear");

                    return null;
                }
            }

            // Try backup image
            (string imageUrl, bool isUserImage) = UserGear.GetPreferredDisplayImage();

            return await GetImageData(imageUrl, false);
        }

        /// <summary>
        /// A blank URL returns null. A user image is read from MediaService without awaiting, and
        /// any other URL is downloaded with a fresh token. An unsuccessful result from either path
        /// reaches the final null, and only cancellation is caught here, so other exceptions
        /// propagate to the caller.
        /// </summary>
        private async Task<byte[]> GetImageData(string imageUrl, bool isUserImage)
        {
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                if (isUserImage)
                {
                    ServiceResult<byte[]> imageDataRequest = MediaService.GetUserPhotoData(imageUrl);

                    if (imageDataRequest.Success)
                    {
                        return imageDataRequest.Payload;
                    }
                }
                else
                {
                    // Cancelling first leaves only the newest request with a live token, for
                    // example when an edit returns while the first download is still running.
                    _imageDownloadCts?.Cancel();
                    _imageDownloadCts?.Dispose();

                    _imageDownloadCts = new CancellationTokenSource();

                    try
                    {
                        ServiceResult<byte[]> imageDataRequest = await MediaService.GetAnglrPhotoData(imageUrl, ZaldevanMediaType.Unknown, _imageDownloadCts.Token);

                        if (imageDataRequest.Success)
                        {
                            return imageDataRequest.Payload;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the edit screen with RecordId and awaits the gear list it returns. A null or empty
        /// result leaves this screen unchanged; otherwise the first item replaces UserGear, and the
        /// image, notes and rows are refreshed.
        /// </summary>
        protected virtual async Task OnEditCommand()
        {
            IEnumerable<PelraRio.Domain.UserGear.UserGear> result = await ShowViewModelForResult<TEditGearViewModel, int?, IEnumerable<PelraRio.Domain.UserGear.UserGear>>(RecordId);

            if (result?.Any() == true)
            {
                UserGear = (TGear)result.First();

                ImageData = await GetImageDataForUserGear();

                Notes = string.IsNullOrWhiteSpace(UserGear.Notes) ? DefaultNote : UserGear.Notes;

                OnReturnFromEdit();
            }
        }

        /// <summary>
        /// Reads UserGear directly, so it is only used once gear is present.
        /// </summary>
        protected string DefaultNote => $"No notes for {UserGear.GetDisplayName(false)}";

        //This method is here as a hook
        protected virtual void OnReturnFromEdit() => ResetAttributeViewModels();

        /// <summary>
        /// Does nothing unless the purchase button is shown. An analytics event with the URL and
        /// gear ids is logged before the URL is opened. Any exception is logged and swallowed, so a
        /// failure while building the properties also prevents the URL from opening.
        /// </summary>
        protected void OnPurchaseCommand()
        {
            if (ShowPurchaseButton)
            {
                try
                {
                    var props = new Dictionary<string, string>
                            {
                                { "PurchaseUrl", PurchaseUrl},
                                { "UserGearId", UserGear.ServerId?.ToString()},
                                { "GearId", UserGear.GearFamily.Id.ToString()},
                                { "GearType", UserGear.GetType().Name}
                            };

                    LoggingService.LogEvent("GearDetailsPurchase", null, props);

                    InvokeWebUrl(PurchaseUrl);
                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Each getter builds a new command instance on every read.
        /// </summary>
        public IMvxAsyncCommand DeleteCommand => new MvxAsyncCommand(PromptDelete);
        public IMvxAsyncCommand EditCommand => new MvxAsyncCommand(OnEditCommand);
        public IMvxCommand PurchaseCommand => new MvxCommand(OnPurchaseCommand);
        public IMvxAsyncCommand<AttributeItemViewModel> AttributeItemSelectedCommand => new MvxAsyncCommand<AttributeItemViewModel>(OnAttributeSelected);

        /// <summary>
        /// Can execute only while image bytes exist, and it passes those bytes to the read-only
        /// photo screen.
        /// </summary>
        public IMvxAsyncCommand ImageCommand => new MvxAsyncCommand(() => ShowViewModelAsync<ReadonlyPhotoViewModel, byte[]>(ImageData), () => ImageData != null);

        /// <summary>
        /// Default no-op; subclasses override it to react to a tapped attribute row.
        /// </summary>
        protected virtual Task OnAttributeSelected(AttributeItemViewModel item) => Task.CompletedTask;

        public IMvxAsyncCommand ShareCommand => new MvxAsyncCommand(OnShareCommand);
        /// <summary>
        /// Shared gear is refused outright. A missing server id is refreshed from the local record,
        /// because syncing may have assigned one after the screen loaded. If it is still missing,
        /// the user is told the gear has not synced.
        /// </summary>
        private async Task OnShareCommand()
        {
            if (IsSharedGear)
            {
                await ShowAcknowledgement("Forbidden", "You are not allowed to share other user's gear");
                return;
            }

            //Check that gear has syncd
            if (!UserGear.ServerId.HasValue)
            {
                var gearResult = UserGearDataService.Get(RecordId);

                if (gearResult.Failure)
                {
                    LoggingService.LogServiceResult(gearResult, $"Failed to share {typeof(TGear).Name} {RecordId}");
                    await ShowAcknowledgement("Gear Share Failed", "Something went wrong. Please try again later.");

                    return;
                }

                UserGear.ServerId = gearResult.Payload.ServerId;
            }

            if (!UserGear.ServerId.HasValue)
            {
                await ShowAcknowledgement("Gear Not Synced", "Your gear hasn't yet synced to the ZALDEVAN servers. Please try again later.");

                return;
            }

            try
            {
                // Rigs map straight to GearType.Rig; every other gear takes its family's gear type
                // id cast to the enum.
                var gearType = GearType.Rig;

                if (!(UserGear is UserRig))
                {
                    gearType = (GearType)UserGear.GearFamily.GearType.Id;
                }

                var shareLinkResult = await ApiService.GetUrlForUserGear(gearType, UserGear.ServerId.Value);

                if (shareLinkResult.Failure || shareLinkResult.Payload == null)
                {
                    LoggingService.LogServiceResult(shareLinkResult, $"Failed to share link for {gearType.GetDescription()} {UserGear.ServerId} via Link");
                    await ShowAcknowledgement("Gear Share Failed", "Something went wrong. Please try again later.");

                    return;
                }

                var permalinkId = shareLinkResult.Payload.Id;
                var shareLink = shareLinkResult.Payload.Url;
                var shareSubject = GetUserDisplayName() + " has shared gear with you on ZALDEVAN";
                var shareText = GetUserDisplayName() + " has shared gear with you on ZALDEVAN. Click here to access: " + shareLink;

                // The page-type mapping runs only when the share screen invokes this function, so
                // an unsupported type throws at friend-share time rather than while the link is
                // built.
                Func<IEnumerable<Guid>, Task<ApiServiceResult>> shareToFriendsFunc = friends =>
                {
                    var pageType = gearType switch
                    {
                        GearType.Reel => SharedPageTypeEnum.UserReel,
                        GearType.Fly => SharedPageTypeEnum.UserFly,
                        GearType.Lure => SharedPageTypeEnum.UserLure,
                        GearType.Line => SharedPageTypeEnum.UserLine,
                        GearType.Rod => SharedPageTypeEnum.UserRod,
                        GearType.Rig => SharedPageTypeEnum.UserRig,
                        _ => throw new NotImplementedException("Share not supported for this type.")
                    };

                    return ApiService.ShareToFriends(permalinkId, pageType, friends);
                };

                var shareParams = new ShareParams(shareSubject, shareText, shareLink, shareToFriendsFunc);

                // The result flags are independent, so one share can log several channel events,
                // while the badges service is told once for any successful share.
                var shareResult = await ShowViewModelForResult<ShareViewModel, ShareParams, ShareResult>(shareParams);

                if (shareResult.Shared)
                {
                    var props = new Dictionary<string, string>
                    {
                        { "GearId", UserGear.ServerId?.ToString()},
                        { "GearType", UserGear.GetType().Name},
                        { "ShareLink", shareLink},
                    };

                    if (shareResult.SharedViaLink)
                    {
                        LoggingService.LogEvent("ShareViaLink", null, props);
                    }

                    if (shareResult.SharedViaFacebook)
                    {
                        LoggingService.LogEvent("ShareViaFacebook", null, props);
                    }

                    if (shareResult.SharedToFriends)
                    {
                        LoggingService.LogEvent("ShareToFriends", null, props);
                    }

                    //Issue badges for gear sharing
                    _badgesService.GearShared(Brands);
                }
            }
            catch (ConnectivityException e)
            {
                // Connectivity failures get a distinct message; every other exception falls to the
                // generic message below.
                LoggingService.LogException(e, "Failed to share gear.");

                await ShowAcknowledgement("No Internet Connection", "Please try again when you have an Internet connection.");
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Failed to share gear.");

                await ShowAcknowledgement("Gear Share Failed", "Something went wrong. Please try again later.");

                return;
            }

        }

        /// <summary>
        /// Chooses the statistics source by IsSharedGear; it runs on the background task started in
        /// Initialize.
        /// </summary>
        private PelraRio.Common.ViewModels.Profile.Stats.DataCell[] LoadStatistics() => IsSharedGear ? LoadSharedStatistics() : LoadUserStatistics();
        /// <summary>
        /// A failed lookup yields an empty array, which clears the cells. Otherwise four cells are
        /// built in a fixed order: trips, waypoints, catches, species.
        /// </summary>
        protected virtual PelraRio.Common.ViewModels.Profile.Stats.DataCell[] LoadUserStatistics()
        {
            ServiceResult<UserGearStatistics> statsResult = UserGearDataService.Statistics(RecordId);

            if (statsResult.Failure)
            {
                return Array.Empty<PelraRio.Common.ViewModels.Profile.Stats.DataCell>();
            }

            var statistics = statsResult.Payload;

            return new[]
            {
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = statistics.Trips.ToString(), DescriptionLabel = "Trips" },
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = statistics.Waypoints.ToString(), DescriptionLabel = "Waypoints" },
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = statistics.Catches.ToString(), DescriptionLabel = "Total Catches" },
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = statistics.Species.ToString(), DescriptionLabel = "Species Caught" }
            };
        }

        /// <summary>
        /// The same four cells come from the bundle's statistics, and a null bundle value yields an
        /// empty array.
        /// </summary>
        protected virtual PelraRio.Common.ViewModels.Profile.Stats.DataCell[] LoadSharedStatistics()
        {
            if (SharedGearStatistics == null) return Array.Empty<PelraRio.Common.ViewModels.Profile.Stats.DataCell>();

            return new[]
            {
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = SharedGearStatistics.Trips.ToString(), DescriptionLabel = "Trips" },
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = SharedGearStatistics.Waypoints.ToString(), DescriptionLabel = "Waypoints" },
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = SharedGearStatistics.Catches.ToString(), DescriptionLabel = "Total Catches" },
                new PelraRio.Common.ViewModels.Profile.Stats.DataCell { DataNumberLabel = SharedGearStatistics.Species.ToString(), DescriptionLabel = "Species Caught" }
            };
        }

        /// <summary>
        /// Only a finishing view cancels the pending close source and the image download; the token
        /// source is cancelled here but not disposed.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
            {
                if (CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                {
                    CloseCompletionSource.TrySetCanceled();
                }

                _imageDownloadCts?.Cancel();
            }

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// The user's own, loaded gear closes with a result carrying the gear and WasDeleted.
        /// Shared gear, or gear that failed to load, closes through the base without a result.
        /// </summary>
        protected override Task CloseAsync()
        {
            _imageDownloadCts?.Cancel();

            if (!IsSharedGear && UserGear != null)
                return NavigationService.Close(this, new GearDetailsResult<TGear>(UserGear, WasDeleted));

            return base.CloseAsync();
        }
    }
}
