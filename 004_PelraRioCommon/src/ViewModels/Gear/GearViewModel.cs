/*
 * Drives the gear landing screen by checking whether the first local gear sync has finished; only
 * then does it load featured products from the API and let the user open their own gear. While the
 * sync is incomplete, it listens for sync messages during each appearance and rechecks on every
 * one. A GearBundle given to Prepare can ask for a one-time jump to the user's gear once the view
 * has appeared. The other commands open the browse, search, popular gear and device screens, or
 * open and log featured product links.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Gear
{
    public class GearViewModel : ViewModelBase, IMvxViewModel<GearBundle>
    {
        private readonly MessageListener<SyncMessage> _syncMessageListener = new MessageListener<SyncMessage>();
        /// <summary>
        /// Serializes CheckInitialTackleSyncComplete, which can be started from Initialize,
        /// ViewAppearing, LoadCommand and sync messages at overlapping times.
        /// </summary>
        private AsyncLock _gearSyncCheckLock = new AsyncLock();
        /// <summary>
        /// Starts true, so the gear is usable until a check finds the sync incomplete.
        /// </summary>
        private bool _initialTackleSyncIsComplete = true;
        private MvxObservableCollection<FeaturedGearItemViewModel> _featuredItemViewModels = new MvxObservableCollection<FeaturedGearItemViewModel>();
        private GearBundle _presentationBundle;

        public void Prepare(GearBundle bundle)
        {
            _presentationBundle = bundle;
        }

        public bool InitialTackleSyncIsComplete
        {
            get => _initialTackleSyncIsComplete;
            set => SetProperty(ref _initialTackleSyncIsComplete, value);
        }

        public MvxObservableCollection<FeaturedGearItemViewModel> FeaturedItemViewModels
        {
            get => _featuredItemViewModels;
            set => SetProperty(ref _featuredItemViewModels, value);
        }

        public IMvxCommand<FeaturedGearItemViewModel> FeaturedItemPurchaseSelectedCommand
        {
            get => new MvxCommand<FeaturedGearItemViewModel>(item =>
            {
                var url = item?.PurchaseUrl;
                // A missing item or blank link does nothing; the click is logged only after the
                // link is opened.
                if (string.IsNullOrWhiteSpace(url))
                    return;

                InvokeWebUrl(url);
                LoggingService.LogEvent("FeaturedProductClicked", null,
                    new System.Collections.Generic.Dictionary<string, string> {{"url", item.PurchaseUrl}});
            });
        }

        public IMvxCommand<int> FeaturedItemSelectedCommand
        {
            get => new MvxCommand<int>(index =>
            {
                // Ignores positions outside the current list; with three items, only 0 to 2 are
                // logged.
                if (index < 0 || index >= FeaturedItemViewModels.Count)
                    return;
                
                LoggingService.LogEvent("FeaturedProductViewed", null,
                    new System.Collections.Generic.Dictionary<string, string> {{"url", FeaturedItemViewModels[index].PurchaseUrl}});
            });
        }
        
        public IMvxAsyncCommand MyGearCommand
        {
            get => new MvxAsyncCommand(async () =>
            {
                if (InitialTackleSyncIsComplete)
                {
                    await ShowViewModelAsync<UserGearViewModel>();
                }
            });
        }

        public IMvxAsyncCommand LoadCommand
        {
            get => new MvxAsyncCommand(CheckInitialTackleSyncComplete);
        }

        public IMvxAsyncCommand ConnectedDevicesCommand
        {
            get => new MvxAsyncCommand(ShowViewModelAsync<FishMode.Toolkit.DevicesViewModel>);
        }

        public IMvxAsyncCommand BrowseCommand
        {
            get => new MvxAsyncCommand(ShowViewModelAsync<Browse.BrowseGearViewModel>);
        }

        public IMvxAsyncCommand PopularGearCommand
        {
            get => new MvxAsyncCommand(ShowViewModelAsync<PopularGearViewModel>);
        }

        public IMvxAsyncCommand SearchCommand
        {
            get => new MvxAsyncCommand(ShowViewModelAsync<SearchGearViewModel>);
        }

        public string Title { get; } = "Gear";

        public override async Task Initialize()
        {
            await CheckInitialTackleSyncComplete();

            await base.Initialize();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Started without awaiting, so appearing is not held up by the check or the featured
            // items load.
            CheckInitialTackleSyncComplete().Ignore();

            _syncMessageListener.Subscribe(HandleSyncMessage);
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            
            // A null bundle or false flag skips this; the bundle is cleared after navigating so
            // later appearances do not open user gear again.
            if (_presentationBundle?.NavigateToUserGear ?? false)
            {
                await ShowViewModelAsync<UserGearViewModel, UserGearBundle>(new UserGearBundle(_presentationBundle.InitialUserGearTab, false));
                _presentationBundle = null;
            }
        }

        public override void ViewDisappearing()
        {
            _syncMessageListener.Unsubscribe();

            base.ViewDisappearing();
        }

        /// <summary>
        /// Each sync message triggers another check until the sync is complete; after that, a
        /// message only stops the listener.
        /// </summary>
        private void HandleSyncMessage(SyncMessage message)
        {
            if (!InitialTackleSyncIsComplete)
            {
                CheckInitialTackleSyncComplete().Ignore();
            }
            else
            {
                _syncMessageListener.Unsubscribe();
            }
        }

        private async Task LoadFeaturedItems()
        {
            var request = await ApiService.GetFeaturedProducts();
            // A failed call, a null payload and an empty list are all logged as errors and leave
            // the current featured items unchanged.
            if (!request.Success || request.Payload == null || !request.Payload.Any())
            {
                LoggingService.LogException(new ApplicationException($" Error loading featured items: {request.FailureMessage}."));
                return;
            }
            
            // Each product's info URL becomes the purchase link, and every item shares
            // FeaturedItemPurchaseSelectedCommand.
            var viewModels = request.Payload.Select(i => new FeaturedGearItemViewModel(i.ProductImageUrl, i.ProductInfoUrl, FeaturedItemPurchaseSelectedCommand));
            FeaturedItemViewModels = new MvxObservableCollection<FeaturedGearItemViewModel>(viewModels);
        }

        private async Task CheckInitialTackleSyncComplete()
        {
            using (await _gearSyncCheckLock.LockAsync())
            {
                var initialTackleSyncCheckRequest = LocalDataService.InitialGearSyncCompleted();
                // A failed lookup counts as incomplete, as does a successful one returning false;
                // for example, Success with Payload true takes the else branch.
                if (initialTackleSyncCheckRequest.Failure ||
                    (initialTackleSyncCheckRequest.Success && !initialTackleSyncCheckRequest.Payload))
                {
                    InitialTackleSyncIsComplete = false;
                }
                else
                {
                    InitialTackleSyncIsComplete = true;
                    // Featured items load only once the sync is complete, and the listener is no
                    // longer needed after that.
                    await LoadFeaturedItems();
                    _syncMessageListener.Unsubscribe();
                }

                // Raised again after SetProperty so bindings refresh even when the value did not
                // change.
                await RaisePropertyChanged(() => InitialTackleSyncIsComplete);
            }
        }
    }
}
