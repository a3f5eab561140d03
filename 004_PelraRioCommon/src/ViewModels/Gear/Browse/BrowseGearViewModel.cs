/*
 * Lists gear brands for browsing, split into featured brands shown as tiles and all brands sorted
 * by name, with an optional gear-type filter. The filter lives in a static field, so every
 * instance shares it and it persists until CloseAsync clears it. Initialize and each filter change
 * call LoadBrands, which queries the brand data service synchronously and replaces both
 * collections. FilterBrandsCommand raises an action sheet whose choices call SetFilter. The brand
 * selection commands open a brand details page carrying the brand and the current filter.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Domain.Gear;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Gear.Browse
{
    public class BrowseGearViewModel : ViewModelBase
    {
        private MvxObservableCollection<FeaturedBrandItemViewModel> _featuredManufacturers
            = new MvxObservableCollection<FeaturedBrandItemViewModel>();
        private MvxObservableCollection<Brand> _allManufacturers = new MvxObservableCollection<Brand>();

        /// <summary>
        /// Null means no filter. Because the field is static, a filter chosen in one instance is
        /// also seen by any other.
        /// </summary>
        private static GearType _gearTypeFilter;
        private readonly BrandDataService _brandDataService;

        public BrowseGearViewModel(BrandDataService brandDataService)
        {
            _brandDataService = brandDataService;
        }

        #region ViewModelBase members

        public string Title => "Browse";

        public override Task Initialize()
        {
            // Brands are loaded synchronously before the base initialization runs.
            LoadBrands();

            return base.Initialize();
        }

        #endregion

        #region Filter Methods

        private void SetFilter(GearType type)
        {
            // Logs the type's string, or "All" when the filter is cleared.
            LoggingService.LogEvent("Browse Gear filter applied", null,
                new Dictionary<string, string> { { "type", type?.ToString() ?? "All" } });

            _gearTypeFilter = type;
            RaisePropertyChanged(nameof(IsFilterApplied));
            LoadBrands();
        }

        public bool IsFilterApplied => _gearTypeFilter != null;

        private void LoadBrands()
        {
            // With no filter, only brands flagged as having good products are requested. Otherwise
            // the GearType's Id is cast back to the shared enum; the action sheet builds each
            // filter from that enum.
            var request = _gearTypeFilter == null
                ? _brandDataService.GetAllWithGoodProducts()
                : _brandDataService.GetAllForGearType((JalvoTro.Shared.Enums.GearType)_gearTypeFilter.Id);

            // A failed request, a null payload and an empty payload all clear both lists, so no
            // brands from an earlier filter remain.
            if (request.Success && request.Payload != null && request.Payload.Any())
            {
                // Duplicates by Id are removed. The result is lazy and is enumerated once for each
                // list below.
                var brands = request.Payload.DistinctBy(m => m.Id);

                FeaturedManufacturers.ReplaceWith(
                    brands
                        .Where(m => m.Featured)
                        .Select(m => new FeaturedBrandItemViewModel(m)));

                // The full list includes the featured brands and is sorted by name.
                AllManufacturers.ReplaceWith(brands.OrderBy(m => m.Name));
            }
            else
            {
                FeaturedManufacturers.Clear();
                AllManufacturers.Clear();
            }

            // ShowFeaturedBrands depends on the collection's contents, which the collection setter
            // does not cover, so it is raised by hand.
            RaisePropertyChanged(nameof(ShowFeaturedBrands));
        }

        #endregion

        protected override Task CloseAsync()
        {
            // Clearing the shared filter means the next browse page opens unfiltered.
            _gearTypeFilter = null;

            return base.CloseAsync();
        }

        #region Properties

        public MvxObservableCollection<FeaturedBrandItemViewModel> FeaturedManufacturers
        {
            get => _featuredManufacturers;
            set => SetProperty(ref _featuredManufacturers, value);
        }

        public MvxObservableCollection<Brand> AllManufacturers
        {
            get => _allManufacturers;
            set => SetProperty(ref _allManufacturers, value);
        }

        /// <summary>
        /// False when the collection is null or empty.
        /// </summary>
        public bool ShowFeaturedBrands => FeaturedManufacturers?.Any() == true;

        #endregion

        /// <summary>
        /// Each read builds a new command. The list order sets the order of the sheet, and "All"
        /// passes null to clear the filter.
        /// </summary>
        public IMvxCommand FilterBrandsCommand => new MvxCommand(() =>
        {
            var actionSheetItems = new List<ActionSheetItem>
            {
                new ActionSheetItem("All", false, () => SetFilter(null)),
                new ActionSheetItem("Kayaks", false, () => SetFilter(new GearType { Id = (int)JalvoTro.Shared.Enums.GearType.Vessel })),
                new ActionSheetItem("Lures", false, () => SetFilter(new GearType { Id = (int)JalvoTro.Shared.Enums.GearType.Lure })),
                new ActionSheetItem("Rods", false, () => SetFilter(new GearType { Id = (int)JalvoTro.Shared.Enums.GearType.Rod })),
                new ActionSheetItem("Reels", false, () => SetFilter(new GearType { Id = (int)JalvoTro.Shared.Enums.GearType.Reel })),
                new ActionSheetItem("Lines", false, () => SetFilter(new GearType { Id = (int)JalvoTro.Shared.Enums.GearType.Line }))
            };

            var actionSheetAction = new ActionSheetAction("Filter by Type", string.Empty, null,
                actionSheetItems.ToArray());

            LoggingService.LogEvent("Browse gear filter opened");

            _actionSheetInteraction.Raise(actionSheetAction);
        });

        /// <summary>
        /// Both selection commands pass the filter in effect at the moment of the tap.
        /// </summary>
        public IMvxAsyncCommand<FeaturedBrandItemViewModel> FeaturedBrandSelectedCommand =>
            new MvxAsyncCommand<FeaturedBrandItemViewModel>(item =>
                ShowViewModelAsync<BrandDetailsViewModel, BrandDetailsBundle>(
                    new BrandDetailsBundle(item.Manufacturer, _gearTypeFilter)));

        public IMvxAsyncCommand<Brand> ManufacturerSelectedCommand =>
            new MvxAsyncCommand<Brand>(manufacturer =>
                ShowViewModelAsync<BrandDetailsViewModel, BrandDetailsBundle>(
                    new BrandDetailsBundle(manufacturer, _gearTypeFilter)));
    }
}
