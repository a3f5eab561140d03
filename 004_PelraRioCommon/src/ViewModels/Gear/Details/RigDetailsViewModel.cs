/*
 * Shows a rod combo, a UserRig with optional rod, reel and line, as a grid of component tiles
 * instead of an attribute table. After the rig loads or an edit returns,
 * CreateComponentItemViewModels rebuilds MixedGridItems. Picking a tile opens that component's own
 * details view model, either in share mode with shared statistics or awaiting a result. A result
 * that reports a deletion removes the component from the rig, and the rig is then reloaded through
 * LoadUserGear. Closing after the rig itself was deleted also asks the device service to forget
 * the connected rod's device.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Gear.Details
{
    public class RigDetailsViewModel : BaseUserGearDetailsViewModel<UserRig, UserRigDataService,
        AddRodComboViewModel>
    {
        public override string Title => "Rod Combo Details";
        private MvxObservableCollection<ProductMixedGridItemViewModel> _mixedGridItems = new MvxObservableCollection<ProductMixedGridItemViewModel>();

        public RigDetailsViewModel(UserRigDataService dataService, MediaService mediaService) : base(dataService, mediaService) { }
        /// <summary>
        /// A note that equals DefaultNote counts as empty, so the placeholder text is never shown.
        /// </summary>
        public override bool ShouldShowNotes => !string.IsNullOrWhiteSpace(Notes) && Notes != DefaultNote;
        /// <summary>
        /// This is always empty, because a rig's contents are presented through MixedGridItems
        /// rather than label rows.
        /// </summary>
        protected override Dictionary<string, string?> GearAttributes { get => new Dictionary<string, string?>(); }

        /// <summary>
        /// Handles the result that a component details screen returns when it was opened by
        /// NavigateToComponentDetails outside share mode.
        /// </summary>
        private void HandleReturnFromRigComponent<T>(GearDetailsResult<T>? result) where T : UserGear?
        {
            // A null result leaves the rig untouched and skips the reload.
            if (result == null) return;

            // RemoveComponent<T> picks the rig slot from the component type. The reload runs for
            // every non-null result, so edits made in the component screen also show up.
            if (result.WasDeleted) UserGearDataService.RemoveComponent<T>(UserGear);
            LoadUserGear();
        }

        protected override void OnReturnFromEdit()
        {
            // Unlike the single-gear screens, this does not call base and saves nothing; it only
            // rebuilds the tiles.
            CreateComponentItemViewModels();
        }

        protected override void GearLoaded() => CreateComponentItemViewModels();

        /// <summary>
        /// Builds tiles in a fixed order: rod, reel, line. Absent components are skipped, so an
        /// empty rig gives an empty grid. Each tile records its component type, which
        /// ItemSelectedCommand later uses, and a catalogue id that falls back to 0 when no
        /// catalogue item is linked.
        /// </summary>
        private void CreateComponentItemViewModels()
        {
            List<ProductMixedGridItemViewModel> itemViewModels = new List<ProductMixedGridItemViewModel>();
            if (UserGear?.UserRod is { } userRod)
            {
                var (imageUri, imageUrlType) = GetDisplayImage(userRod);
                itemViewModels.Add(new ProductMixedGridItemViewModel(userRod.GetDisplayName(false),
                    true,
                    imageUri,
                    imageUrlType,
                    typeof(UserRod),
                    userRod?.Rod?.Id ?? 0));
            }
            if (UserGear?.UserReel is { } userReel)
            {
                var (imageUri, imageUrlType) = GetDisplayImage(userReel);
                itemViewModels.Add(new ProductMixedGridItemViewModel(userReel.GetDisplayName(false),
                    false,
                    imageUri,
                    imageUrlType,
                    typeof(UserReel),
                    userReel?.GearFamily?.Id ?? 0));
            }
            if (UserGear?.UserLine is { } userLine)
            {
                var (imageUri, imageUrlType) = GetDisplayImage(userLine);
                itemViewModels.Add(new ProductMixedGridItemViewModel(userLine.GetDisplayName(false),
                    false,
                    imageUri,
                    imageUrlType,
                    typeof(UserLine),
                    userLine?.Line?.Id ?? 0));
            }

            // ReplaceWith swaps the contents of the existing collection, so the view's binding to
            // that instance stays in place.
            MixedGridItems.ReplaceWith(itemViewModels);

            // Turns GetPreferredDisplayImage's isLocal flag into the image source type: a local
            // image becomes User, anything else becomes Zaldevan.
            static (string, ImageUrlType) GetDisplayImage(UserGear userGear)
            {
                var (imageUri, isLocal) = userGear.GetPreferredDisplayImage();
                return (imageUri, isLocal ? ImageUrlType.User : ImageUrlType.Zaldevan);
            }
        }

        public MvxObservableCollection<ProductMixedGridItemViewModel> MixedGridItems
        {
            get => _mixedGridItems;
            set => SetProperty(ref _mixedGridItems, value);
        }

        /// <summary>
        /// A new command object is created on every get. The tile's ItemType picks the matching
        /// generic arguments for navigation, and an unrecognised type completes without navigating.
        /// </summary>
        public IMvxAsyncCommand<ProductMixedGridItemViewModel> ItemSelectedCommand =>
            new MvxAsyncCommand<ProductMixedGridItemViewModel>(item =>
            {
                return item.ItemType switch
                {
                    Type t1 when t1 == typeof(UserRod) => NavigateToComponentDetails<RodDetailsViewModel, UserRod,
                        UserRodDataService, AddRodViewModel>(UserGear.UserRod),
                    Type t1 when t1 == typeof(UserReel) => NavigateToComponentDetails<ReelDetailsViewModel,
                        UserReel,
                        UserReelDataService, AddReelViewModel>(UserGear.UserReel),
                    Type t1 when t1 == typeof(UserLine) => NavigateToComponentDetails<LineDetailsViewModel,
                        UserLine,
                        UserLineDataService, AddLineViewModel>(UserGear.UserLine),
                    _ => Task.CompletedTask
                };
            });

        /// <summary>
        /// The constraints tie the details view model to the same component, data service and edit
        /// view model types, so each call in ItemSelectedCommand must pass a matching set.
        /// </summary>
        private async Task NavigateToComponentDetails<TViewModel, TComponent, TUserGearDataService, TEditGearViewModel>(
                TComponent? component)
            where TViewModel : BaseUserGearDetailsViewModel<TComponent, TUserGearDataService, TEditGearViewModel>
            where TComponent : UserGear
            where TEditGearViewModel : AddGearBaseViewModel<TComponent>?
            where TUserGearDataService : BaseUserGearDataService<TComponent>
        {
            // Rig slots can be empty, and nothing opens for a missing component.
            if (component == null) return;
            // In share mode the component screen receives the gear object and
            // SharedGearStatistics, and no result is awaited or handled.
            if (ShowShareButton)
            {
                await ShowViewModelAsync<TViewModel, SharedGearDetailsBundle<TComponent>>(
                    new SharedGearDetailsBundle<TComponent>(component, SharedGearStatistics));
            }
            else
            {
                var showEditButton = ShowEditButton;
                // A rod connected to a device never shows the edit button from here. Every other
                // component inherits the rig's ShowEditButton.
                if (component is UserRod rod && rod.IsConnectedRod) showEditButton = !rod.IsConnectedRod;

                // component.Id! assumes the component has been saved. The awaited result goes
                // straight to HandleReturnFromRigComponent.
                HandleReturnFromRigComponent(await ShowViewModelForResult<TViewModel, GearDetailsBundle,
                    GearDetailsResult<TComponent>>(
                    new GearDetailsBundle(component.Id!.Value, showEditButton, ShowDeleteButton)));
            }
        }

        /// <summary>
        /// Collects up to three catalogue brands in the order line, reel, rod, skipping nulls. This
        /// differs from the tile order, and a component without a catalogue brand adds nothing.
        /// </summary>
        protected override IEnumerable<Brand?> Brands
        {
            get
            {
                var brands = new List<Brand?>();
                if (UserGear?.UserLine?.Line?.Brand != null) brands.Add(UserGear.UserLine.Line.Brand);
                if (UserGear?.UserReel?.GearFamily?.Brand != null) brands.Add(UserGear.UserReel.GearFamily.Brand);
                if (UserGear?.UserRod?.Rod?.Brand != null) brands.Add(UserGear.UserRod.Rod.Brand);

                return brands;
            }
        }

        protected override async Task CloseAsync()
        {
            // The device is forgotten only when the rig was deleted and its rod is connected. This
            // happens before the base close.
            if (WasDeleted && UserGear?.UserRod?.IsConnectedRod == true)
            {
                // The device service is resolved from the MvvmCross container at close time; it is
                // not passed to the constructor.
                var deviceService = Mvx.IoCProvider.Resolve<IDevicesService>();
                deviceService.ForgetFlic1(UserGear?.UserRod?.DeviceId);
            }
            await base.CloseAsync();
        }
    }
}
