using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.FishMode.ListItems.MapLayers;
using PelraRio.Common.ViewModels.Purchasing;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Attributes;
using PelraRio.Common.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.ViewModels.FishMode
{ 
    /// <summary>
    /// Layers for the Fish Mode map
    /// </summary>
    public class MapLayersViewModel : ViewModelBase, IMvxViewModel<MapLayersBundle, MapLayersNavigationResult>, IMvxViewModelResult<MapLayersNavigationResult>
    {
        /// <summary>
        /// Picker for the base map style and the overlay layers. Choosing a locked item closes the
        /// screen and starts an upsell.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// A dictionary of MapLayer to IsOn, built from the layers preselected in the bundle
        /// </summary>
        private Dictionary<MapLayer, bool> _mapLayers;

        /// <summary>
        /// The subscription data service
        /// </summary>
        private readonly SubscriptionDataService _subscriptionDataService = Mvx.IoCProvider.Resolve<SubscriptionDataService>();

        /// <summary>
        /// The map style for this map - set through the preselected style which is passed
        /// in the bundle and returned upon close
        /// </summary>
        private BaseMap _selectedMapStyle;

        /// <summary>
        /// This is None until the first subscription refresh has finished.
        /// </summary>
        private MapSubscription _subscription = MapSubscription.None;
        /// <summary>
        /// A guard so that only one of the two navigation events refreshes the subscription after
        /// an upsell. UpsellSubscription resets it, but only when there is network.
        /// </summary>
        private bool _navigationDelegateFired;

        // Some lists holding map view models for ui list 
        private MvxObservableCollection<EsriBaseMapItemViewModel> _esriBaseMapItems = new MvxObservableCollection<EsriBaseMapItemViewModel>();
        private MvxObservableCollection<MapLayersItemViewModel> _mapLayersItems = new MvxObservableCollection<MapLayersItemViewModel>();

        /// <summary>
        /// Show all map layers in a list style with the preselected ones as on
        /// </summary>
        public async void Prepare(MapLayersBundle bundle)
        {
            // So that we know what to return as a result to this navigation
            _mapLayers = new Dictionary<MapLayer, bool>();
            // Prepare is async void. The caller is not awaiting the subscription refresh, so the
            // items can show their first availability for a moment before it is updated.
            _selectedMapStyle = bundle.SelectedMapStyle;

            // For map layer map styles
            SetupMapLayersViewModels(bundle.SelectedMapLayers);

            // For esri map styles
            SetupEsriBaseMapViewModels();

            // Get latest subscription info from the service
            await UpdateSubscriptionStatusAsync(false);

            // These handlers are removed in ViewDestroy. They stay subscribed after this screen
            // closes for an upsell, which is how they can refresh it when the upsell ends.
            NavigationService.DidClose += NavigationService_AfterClose;
            NavigationService.DidChangePresentation += NavigationService_AfterChangePresentation;
        }

        /// <summary>
        /// Subscribed to the did change presentation event so that we can handle events after the user upsells
        /// </summary>
        private async void NavigationService_AfterChangePresentation(object sender, ChangePresentationEventArgs e)
        {
            // Either a closed modal host or a closed upsell view triggers one cached refresh,
            // whichever event comes first.
            if (e.Hint is CloseModalHostHint && !_navigationDelegateFired)
            {
                _navigationDelegateFired = true;
                // This would have been fresh data from a refresh
                await UpdateSubscriptionStatusAsync(true);
            }
        }

        private async void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is UpsellWebViewViewModel && !_navigationDelegateFired)
            {
                _navigationDelegateFired = true;
                // This would have been fresh data from a refresh
                await UpdateSubscriptionStatusAsync(true);
            }
        }

        /// <summary>
        /// Cancels a pending close and unsubscribes from navigation events
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The handlers are removed here as well, so a destroyed view model no longer gets
            // navigation events.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            NavigationService.DidClose -= NavigationService_AfterClose;
            NavigationService.DidChangePresentation -= NavigationService_AfterChangePresentation;

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Subscription status is used to determine if layers are available
        /// </summary>
        private async Task UpdateSubscriptionStatusAsync(bool fromCache)
        {
            try
            {
                (MapSubscription availableSubscription, _) = await GetSubscriptionInfoAsync(fromCache);
                _subscription = availableSubscription;

                foreach (MapLayersItemViewModel mapLayerItem in _mapLayersItems)
                {
                    var requiredSubs = mapLayerItem.MapLayer.GetPremiumData().RequiredSubscriptions;
                    // An item is available if the current subscription covers any bit it needs. It
                    // is also available if it needs nothing, or if AllMapsEnabled is set. For
                    // example, if the item needs A|B and the user has B, it is unlocked.
                    mapLayerItem.FeatureIsAvailable = availableSubscription != MapSubscription.None && (requiredSubs & availableSubscription) != 0 || !(!AppConfig.AllMapsEnabled && requiredSubs != MapSubscription.None);
                }

                foreach (EsriBaseMapItemViewModel baseMapItem in _esriBaseMapItems)
                {
                    var requiredSubs = baseMapItem.MapStyle.GetPremiumData().RequiredSubscriptions;
                    baseMapItem.FeatureIsAvailable = availableSubscription != MapSubscription.None && (requiredSubs & availableSubscription) != 0 || !(!AppConfig.AllMapsEnabled && requiredSubs != MapSubscription.None);
                }


            }
            catch (Exception e)
            {
                // If the refresh fails, availability keeps its last values instead of locking
                // everything.
                LoggingService.LogException(e, "MapLayersViewModel failed to update subscription status");
            }
        }

        #region Properties 

        public MvxObservableCollection<EsriBaseMapItemViewModel> EsriBaseMapItems
        {
            get => _esriBaseMapItems;
            set => SetProperty(ref _esriBaseMapItems, value);
        }


        public MvxObservableCollection<MapLayersItemViewModel> MapLayersItems
        {
            get => _mapLayersItems;
            set => SetProperty(ref _mapLayersItems, value);
        }

        /// <summary>
        /// Called when user selects a map style
        /// </summary>
        public IMvxAsyncCommand<EsriBaseMapItemViewModel> EsriBaseMapSelectedCommand
            => new MvxAsyncCommand<EsriBaseMapItemViewModel>(async styleItem =>
        {
            // Choosing a locked style closes this screen before the upsell. Choosing any available
            // style closes right away with that style and the current layers.
            if (!styleItem.FeatureIsAvailable)
            {
                await UpsellSubscription();
                return;
            }

            var map = new MapLayersNavigationResult(false, _mapLayers.Where(kvp => kvp.Value == true).Select(kvp => kvp.Key).ToList(), styleItem.MapStyle, false);
            await NavigationService.Close(this, map);
        });

        /// <summary>
        /// Called when user selects a map layer
        /// </summary>
        public IMvxAsyncCommand<MapLayersItemViewModel> MapLayerSelectedCommand => new MvxAsyncCommand<MapLayersItemViewModel>(async layerItem =>
        {
            // Historical and Packs are handled before the availability check. They always close
            // the screen with a flag, so that the caller can open its own picker.
            if (layerItem.MapLayer == MapLayer.Historical)
            {
                var navRes = new MapLayersNavigationResult(true, _mapLayers.Where(kvp => kvp.Value == true).Select(kvp => kvp.Key).ToList(), _selectedMapStyle, false);
                await NavigationService.Close(this, navRes);
                return;
            }

            if (layerItem.MapLayer == MapLayer.Packs)
            {
                var navRes = new MapLayersNavigationResult(false, _mapLayers.Where(kvp => kvp.Value == true).Select(kvp => kvp.Key).ToList(), _selectedMapStyle, true);
                await NavigationService.Close(this, navRes);
                return;
            }
            
            if (!layerItem.FeatureIsAvailable)
            {
                await UpsellSubscription();
                return;
            }

            layerItem.IsSelected = !layerItem.IsSelected;
            // Layer changes are only kept in _mapLayers. They are returned when the screen closes.
            _mapLayers[layerItem.MapLayer] = layerItem.IsSelected;
        });

        #endregion

        public override async Task UpsellSubscription()
        {
            // The guard is re-armed only with network, so that an offline upsell does not trigger
            // a refresh.
            if (HasNetworkConnectivity())
                _navigationDelegateFired = false;

            // This screen is closed with its current selection before the upsell is shown.
            await CloseAsync();

            await base.UpsellSubscription();
        }

        /// <summary>
        /// Constructs a view model for each map layer available, setting the on state
        /// to true for each preselected one passed in the bundle.
        /// </summary>
        private void SetupMapLayersViewModels(IEnumerable<MapLayer> selectedMapLayers)
        {
            // Every MapLayer is stored in _mapLayers, but only layers with premium data get a list
            // item.
            foreach (MapLayer mapLayer in Enum.GetValues(typeof(MapLayer)))
            {
                var isSelected = selectedMapLayers.Contains(mapLayer);

                _mapLayers.Add(mapLayer, isSelected);

                RequiredSubscriptionAttribute premiumData = mapLayer.GetPremiumData();

                if (premiumData == null)
                    continue;

                bool hasRequiredSub = premiumData.RequiredSubscriptions == MapSubscription.None;

                if (!hasRequiredSub)
                {
                    try
                    {
                        // If the purchase check throws, the layer is treated as not purchased.
                        hasRequiredSub = _subscriptionDataService.IsSubscriptionPurchased(premiumData.RequiredSubscriptions);
                    }
                    catch (Exception e)
                    {
                        LoggingService.LogException(e, "MapLayersViewModel failed to check for required subscription");
                    }
                }

                // When AllMapsEnabled is set, no lock is shown and the item is available whatever
                // the purchase state.
                MapLayersItems.Add(new MapLayersItemViewModel(isSelected, premiumData.IsPremium && !AppConfig.AllMapsEnabled, AppConfig.AllMapsEnabled || hasRequiredSub, mapLayer.GetDescription(), mapLayer) { IsSelected = isSelected });
            }
        }

        /// <summary>
        /// Constructs a view model for each base map style, setting the on state
        /// to true for the preselected one passed in the bundle.
        /// </summary>
        private void SetupEsriBaseMapViewModels()
        {
            foreach (BaseMap mapStyle in Enum.GetValues(typeof(BaseMap)))
            {
                ImageAttribute image = mapStyle.GetImage();
                var premiumData = mapStyle.GetPremiumData();

                // Base maps are expected to always have premium data, because it is read with no
                // null check.
                bool hasRequiredSub = premiumData.RequiredSubscriptions == MapSubscription.None;

                if (!hasRequiredSub)
                {
                    try
                    {
                        hasRequiredSub = _subscriptionDataService.IsSubscriptionPurchased(premiumData.RequiredSubscriptions);
                    }
                    catch (Exception e)
                    {
                        LoggingService.LogException(e, "MapLayersViewModel failed to check for required subscription");
                    }
                }

                // Only the style passed in the bundle starts out selected.
                EsriBaseMapItems.Add(new EsriBaseMapItemViewModel(mapStyle == _selectedMapStyle, premiumData.IsPremium && !AppConfig.AllMapsEnabled, hasRequiredSub, mapStyle.GetDescription(), image.ImageName, mapStyle));
            }
        }

        protected override async Task CloseAsync()
        {
            bool weatherChanged = false;

            // The flag passed as weatherChanged is always false here. The null-conditional covers
            // a close before Prepare has built _mapLayers.
            var map = new MapLayersNavigationResult(weatherChanged, _mapLayers?.Where(kvp => kvp.Value == true).Select(kvp => kvp.Key).ToList(), _selectedMapStyle, false);
            await NavigationService.Close(this, map);
        }
    }
}
