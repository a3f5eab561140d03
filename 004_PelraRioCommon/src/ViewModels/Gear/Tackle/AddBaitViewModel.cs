/*
 * Backs the form for adding or editing a user's bait. The user picks a category, then a bait from
 * that category, and can add a length, a unit, notes and a photo before SaveRecord stores a
 * UserBait through the user bait data service. Setting SelectedCategory reloads Baits and clears
 * the chosen bait, and setting SelectedBait loads that bait's stock image, so callers must set the
 * category before the bait. Prepare(int?) loads an existing record and Prepare(GearFamily)
 * preselects a bait, each through those setters, while Initialize fills the unit and category
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Gear.Tackle
{
    public class AddBaitViewModel : AddTackleBaseViewModel<UserBait>, IMvxViewModel<GearFamily, IEnumerable<UserGear>>
    {
        readonly BaitCategoryDataService _baitCategoryDataService = Mvx.IoCProvider.Resolve<BaitCategoryDataService>();
        readonly BaitDataService _baitDataService = Mvx.IoCProvider.Resolve<BaitDataService>();
        readonly UserBaitDataService _userBaitDataService = Mvx.IoCProvider.Resolve<UserBaitDataService>();
        readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

        #region Properties
        MvxInteraction<TextInputAction> _requestLengthTextInteraction = new MvxInteraction<TextInputAction>();

        private GearFamily _selectedBait;
        public string Title => IsEditingExistingGear ? "Edit Bait" : "Add Bait";

        private MvxObservableCollection<string> _unitsOfMeasurement = new MvxObservableCollection<string>();
        private string _selectedUnitOfMeasurementName;
        private string _selectedCategoryName;
        private GearCategory _selectedCategory;
        private string _selectedBaitName;
        private string _length;

        /// <summary>
        /// Only a category is checked here, but SaveRecord still returns a failure when no bait has
        /// been chosen.
        /// </summary>
        protected override bool RequiredFieldsArePopulated => SelectedCategory != null;
        /// <summary>
        /// The form counts as dirty when any one of category, length or unit is filled in, or when
        /// the base class reports changes. For example, with only Length "12" entered, the inner
        /// conjunction is false, so its negation makes this true.
        /// </summary>
        protected override bool FormHasUnsavedData => !(SelectedCategory == null
            && string.IsNullOrWhiteSpace(Length)
            && string.IsNullOrWhiteSpace(SelectedUnitOfMeasurementName))
            || base.FormHasUnsavedData;
        /// <summary>
        /// Taken from the catalogue bait of the record being edited, so it is null when adding new
        /// gear.
        /// </summary>
        protected override string AnglrImageForGear => ExistingGear?.Bait?.ImageUrl;

        public MvxObservableCollection<string> UnitsOfMeasurement
        {
            get { return _unitsOfMeasurement; }
            set => SetProperty(ref _unitsOfMeasurement, value);
        }
        public string SelectedUnitOfMeasurementName
        {
            get { return _selectedUnitOfMeasurementName; }
            set { SetProperty(ref _selectedUnitOfMeasurementName, value); }
        }
        private MvxObservableCollection<GearCategory> _categories = new MvxObservableCollection<GearCategory>();
        public MvxObservableCollection<GearCategory> Categories
        {
            get { return _categories; }
            set => SetProperty(ref _categories, value);
        }
        private MvxObservableCollection<Bait> _baits = new MvxObservableCollection<Bait>();
        public MvxObservableCollection<Bait> Baits
        {
            get { return _baits; }
            set => SetProperty(ref _baits, value);
        }

        public string SelectedCategoryName
        {
            get { return _selectedCategoryName; }
            set { SetProperty(ref _selectedCategoryName, value); }
        }

        public GearCategory SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                SetProperty(ref _selectedCategory, value);
                SelectedCategoryName = _selectedCategory?.Name;
                RaisePropertyChanged(nameof(CanSelectBait));
                // LoadBaitsForCategory sets SelectedBait to null, so any category change,
                // including one that keeps the same category, drops the current bait choice.
                LoadBaitsForCategory();
            }
        }

        public GearFamily SelectedBait
        {
            get { return _selectedBait; }
            set
            {
                SetProperty(ref _selectedBait, value);
                SelectedBaitName = _selectedBait?.Name;
                // A null bait passes a null URL, so clearing the bait also clears the stock image.
                LoadAnglrImage(SelectedBait?.ImageUrl);
            }
        }

        public string SelectedBaitName
        {
            get { return _selectedBaitName; }
            set { SetProperty(ref _selectedBaitName, value); }
        }

        public string Length
        {
            get { return _length; }
            set { SetProperty(ref _length, value); }
        }

        protected override UserBait ExistingGear { get; set; }

        #endregion Properties

        #region Interactions
        public IMvxInteraction<TextInputAction> RequestLengthTextInteraction => _requestLengthTextInteraction;

        #endregion Interactions

        #region Lifecycle
        /// <summary>
        /// With a null id only the base preparation runs and the form stays empty. If the lookup
        /// fails, the fields stay blank, but CanSelectBait is still raised.
        /// </summary>
        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);

            if (recordId != null)
            {
                var existingGear = _userBaitDataService.Get((int)recordId);

                if (existingGear.Success)
                {
                    ExistingGear = existingGear.Payload;
                    // Marks the photo as the user's own only when the saved record carries its own
                    // image URL, not the catalogue image.
                    ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);

                    // Assigning to SelectedCategory and SelectedBait will load everything,
                    // and trigger the property changed methods to reflect the new data in the UI
                    SelectedCategory = ExistingGear.Bait.GearCategory;
                    // This has to come after SelectedCategory, because the category setter clears
                    // the bait through LoadBaitsForCategory.
                    SelectedBait = ExistingGear.Bait;
                    Notes = ExistingGear.Notes;
                    Length = ExistingGear.Length;
                    SelectedUnitOfMeasurementName = ExistingGear.UnitOfMeasurement;
                }

                RaisePropertyChanged(nameof(CanSelectBait));
            }
        }

        /// <summary>
        /// A null bait leaves the form untouched. Otherwise the bait's category is applied first so
        /// that the bait survives the category setter's reset, and Save-and-copy is hidden.
        /// </summary>
        public void Prepare(GearFamily bait)
        {
            if (bait == null)
                return;

            SelectedCategory = bait.GearCategory;
            SelectedBait = bait;
            ShowSaveAndCopy = false;
        }

        /// <summary>
        /// Category load failures are only logged, so the form still opens with an empty category
        /// list.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            LoadUnitsOfMeasurement();
            var categoriesRequest = LoadCategories();

            if (categoriesRequest.Failure)
            {
                LoggingService.LogServiceResult(categoriesRequest);
            }

        }

        void LoadUnitsOfMeasurement()
        {
            // Adds one entry per enum value using its description text, and that text is the value
            // saved as the unit. Entries are appended, so each call adds to any already present.
            foreach (TackleUnitOfMeasurement tag in System.Enum.GetValues(typeof(TackleUnitOfMeasurement)))
            {
                UnitsOfMeasurement.Add(tag.GetDescription());
            }
        }

        /// <summary>
        /// Replaces Categories with the non-deleted categories. On failure the previous collection
        /// is kept, and the failure message is passed back to Initialize.
        /// </summary>
        ServiceResult<IEnumerable<GearCategory>> LoadCategories()
        {
            var categoriesRequest = _baitCategoryDataService.GetAllNotDeleted();
            if (categoriesRequest.Success)
            {
                Categories = new MvxObservableCollection<GearCategory>(categoriesRequest.Payload);
                return ServiceResult<IEnumerable<GearCategory>>.IsSuccess(categoriesRequest.Payload);
            }
            else
                return ServiceResult<IEnumerable<GearCategory>>.IsFailure(categoriesRequest.FailureMessage);
        }

        void LoadBaitsForCategory()
        {
            // Clearing first means a bait from the previous category never stays selected after
            // the list changes.
            SelectedBait = null;
            if (SelectedCategory == null)
            {
                Baits.Clear();
            }
            else
            {
                var baitRequest = _baitDataService.GetBaitsForCategory(SelectedCategory);
                if (baitRequest.Failure)
                {
                    LoggingService.LogServiceResult(baitRequest);
                }
                else
                    Baits = new MvxObservableCollection<Bait>(baitRequest.Payload
                        .OrderBy(b => b.Name)
                        .Where(l => !string.IsNullOrWhiteSpace(l.Name)));
            }
        }

        public bool CanSelectBait => SelectedCategory != null;

        /// <summary>
        /// A new command is built on each read. Clearing the category also clears the bait and
        /// empties Baits through the setter chain.
        /// </summary>
        public IMvxCommand ClearCategoryCommand => new MvxCommand(() =>
        {
            SelectedCategory = null;
            RaisePropertyChanged(nameof(CanSelectBait));
        });

        public IMvxCommand ClearBaitCommand => new MvxCommand(() =>
        {
            SelectedBait = null;
            RaisePropertyChanged(nameof(CanSelectBait));
        });

        public IMvxCommand ClearUnitCommand => new MvxCommand(() =>
        {
            SelectedUnitOfMeasurementName = null;
        });

        /// <summary>
        /// Asks the view for decimal text input that starts empty rather than showing the current
        /// length, and the callback stores whatever text comes back as Length without parsing it.
        /// </summary>
        public IMvxCommand LengthSelectedCommand => new MvxCommand(() =>
        {
            var interaction = new TextInputAction("Length", "Enter the length of your bait", string.Empty, TextInputType.Decimal)
            {
                Callback = (text) => Length = text
            };
            _requestLengthTextInteraction.Raise(interaction);
        });
        #endregion Lifecycle

        #region Save
        /// <summary>
        /// Builds the record from the selected catalogue bait and the form fields, then wraps the
        /// data service result as a UserGear result.
        /// </summary>
        protected override ServiceResult<UserGear> SaveRecord()
        {
            var savedPhoto = SavePhoto();

            if (_selectedBait == null)
            {
                return ServiceResult<UserGear>.IsFailure("Couldn't load selected Bait");
            }

            // Length and unit are stored as the raw strings from the form, so either one may be
            // null or empty.
            var userBait = new UserBait()
            {
                Id = ExistingGearId,
                Notes = NotesToSave(),
                ImageUrl = savedPhoto,
                GearFamily = _selectedBait,
                Length = Length,
                UnitOfMeasurement = SelectedUnitOfMeasurementName
            };

            var baitResult = _userBaitDataService.SaveUserBait(userBait);

            // The data service failure is passed through as it is. On success the saved UserBait
            // is returned as its UserGear base type.
            if (baitResult.Failure)
                return ServiceResult<UserGear>.IsFailure(baitResult);

            return ServiceResult<UserGear>.IsSuccess(baitResult.Payload);
        }
        #endregion Save
    }
}
