/*
 * Shows the most popular lures: the API returns their ids, the local lure data service turns them
 * into gear families, and each family becomes a ProductItemViewModel with add and shop commands.
 * Loading starts on a background task whenever the view appears or LoadPopularGearCommand runs.
 * IsLoading makes a second request return early while one is running. A failed step shows the
 * empty state instead of a new list. Shop and add actions are logged before the link opens or the
 * add flow runs, and failed adds are reported to the user.
 */
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Adapters;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Domain.Gear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Gear
{
    public class PopularGearViewModel : ViewModelBase
    {
        /// <summary>
        /// Both data services are resolved from the IoC container when the instance is created, not
        /// passed in.
        /// </summary>
        private readonly Services.Data.Gear.LureDataService _lureDataService = Mvx.IoCProvider.Resolve<Services.Data.Gear.LureDataService>();
        private readonly Services.Data.Gear.UserGear.UserLureDataService _userLureDataService = Mvx.IoCProvider.Resolve<Services.Data.Gear.UserGear.UserLureDataService>();
        private readonly AddGearNavigationAdapter _addGearNavigationAdapter;
        /// <summary>
        /// Rebuilt on each successful load with the same families shown in the list.
        /// </summary>
        private readonly System.Collections.Generic.List<GearFamily> _popularLures = new System.Collections.Generic.List<GearFamily>();
        private bool _isLoading = false;
        private MvxObservableCollection<ProductItemViewModel> _popularGearItems = new MvxObservableCollection<ProductItemViewModel>();
        private bool _shouldShowEmptyState = false;

        public PopularGearViewModel(AddGearNavigationAdapter addGearNavigationAdapter)
        {
            _addGearNavigationAdapter = addGearNavigationAdapter;
        }

        public string Title => "Popular Gear";

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public MvxObservableCollection<ProductItemViewModel> PopularGearItemViewModels
        {
            get => _popularGearItems;
            set => SetProperty(ref _popularGearItems, value);
        }

        public bool ShouldShowEmptyState
        {
            get => _shouldShowEmptyState;
            set => SetProperty(ref _shouldShowEmptyState, value);
        }

        public IMvxAsyncCommand LoadPopularGearCommand
        {
            get => new MvxAsyncCommand(async () => await GetPopularGear());
        }

        public IMvxCommand<ProductItemViewModel> ShopNowCommand
        {
            get => new MvxCommand<ProductItemViewModel>(item =>
            {
                if (item == null || string.IsNullOrWhiteSpace(item.PurchaseUrl)) return;
                
                // Logs the shop click with this screen's title as the source before opening the
                // link; items without a link are ignored.
                LoggingService.LogGearShopClickedEvent(item.ServerId, item.Name, item.PurchaseUrl, $"{item.GearType}", item.BrandId, item.BrandName, Title);
                InvokeWebUrl(item.PurchaseUrl);
            });
        }

        public IMvxCommand<uint> PopularGearItemAppearingCommand
        {
            get => new MvxCommand<uint>(index =>
            {
                // The index is unsigned, so only the upper bound is checked; with three items,
                // index 3 is skipped.
                if (PopularGearItemViewModels.Count > index)
                {
                    var item = PopularGearItemViewModels[(int)index];
                    var eventArgs = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "lure_id", item.ServerId.ToString() }
                    };
                    LoggingService.LogEvent("Popular Gear Appearing", null, eventArgs);
                }
            });
        }

        public IMvxAsyncCommand<ProductItemViewModel> AddToMyGearCommand
        {
            get => new MvxAsyncCommand<ProductItemViewModel>(async item =>
            {
                if (item == null) return;
                
                LoggingService.LogGearAddedEvent(item.ServerId, item.Name, $"{item.GearType}", item.BrandId, item.BrandName, Title);
                
                try
                {
                    // The add flow receives this view model's type; any exception it throws is
                    // logged and shown in an error dialog.
                    await _addGearNavigationAdapter.AddGear((int)item.ServerId, GetType());
                }
                catch (System.Exception e)
                {
                    LoggingService.LogException(e, $"Failed to add gear from popular gear (server id: {item.ServerId})");
                    await ShowAcknowledgement("Error", "Failed to add gear.");
                }
            });
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Runs on a thread-pool thread without awaiting, so appearing is not blocked; the list
            // itself is replaced through RunOnUIThread.
            Task.Run(GetPopularGear).Ignore();
        }

        private async Task GetPopularGear()
        {
            // Returning early while a load is in progress avoids overlapping API calls.
            if (IsLoading)
                return;

            IsLoading = true;
            
            var popularGearRequest = await ApiService.GetTopPerformingGear();
            if (popularGearRequest.Success)
            {
                // The HashSet drops duplicate ids; for example, 5, 5, 9 becomes 5 and 9.
                var lureIds = new System.Collections.Generic.HashSet<int>(popularGearRequest.Payload);
                var domainModelRequest = _lureDataService.GetPopularGearBy(lureIds);
                if (domainModelRequest.Success)
                {
                    _popularLures.Clear();
                    var tempViewModelList = new System.Collections.Generic.List<ProductItemViewModel>();
                    foreach (var domainGear in domainModelRequest.Payload)
                    {
                        _popularLures.Add(domainGear);
                        var existingLureInUserGearRequest = _userLureDataService.UserOwnsItem(domainGear.Id);

                        tempViewModelList.Add(new ProductItemViewModel(domainGear.Id,
                                domainGear.GearType,
                                domainGear.ImageUrl,
                                domainGear.Name,
                                domainGear.Brand?.Name,
                                domainGear.ShopUrl,
                                domainGear.GetBrandId(),
                                domainGear.GetBrandName(),
                                AddToMyGearCommand,
                                ShopNowCommand));
                    }

                    // The new list, empty-state flag and loading flag are set together on the UI
                    // thread, and an empty result shows the empty state.
                    await RunOnUIThread(() =>
                    {
                        PopularGearItemViewModels = new MvxObservableCollection<ProductItemViewModel>(tempViewModelList);
                        ShouldShowEmptyState = !PopularGearItemViewModels.Any();
                        IsLoading = false;
                    });
                }
                else
                {
                    // A lookup failure keeps the previous list but shows the empty state and logs
                    // the result.
                    ShouldShowEmptyState = true;
                    LoggingService.LogServiceResult(domainModelRequest);
                }
            }
            else
            {
                // An API failure is handled the same way as a lookup failure.
                ShouldShowEmptyState = true;
                LoggingService.LogServiceResult(popularGearRequest);
            }
            
            // Reached on every path, so a failed load also lets the next one start.
            IsLoading = false;
        }
    }
}
