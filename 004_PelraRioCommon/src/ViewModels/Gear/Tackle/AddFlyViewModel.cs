/*
 * Runs the form for adding or editing a user's fly. Initialize loads the non-deleted fly
 * categories, sorted by name. Choosing a category looks up the fly for that category and loads its
 * image. Prepare(int?) fills the form from a saved UserFly for editing, while Prepare(GearFamily)
 * preselects a fly and hides save-and-copy. Name and hook size come in through text-input
 * interactions that the view answers with callbacks, and SaveRecord builds a UserFly from the
 * fields and returns the result as a UserGear result.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Gear.Tackle
{
    public class AddFlyViewModel : AddTackleBaseViewModel<UserFly>,
        IMvxViewModel<GearFamily, System.Collections.Generic.IEnumerable<PelraRio.Domain.UserGear.UserGear>>
    {
        /// <summary>
        /// The fly stored with the record. Either Prepare overload sets it, and LoadSelectedFly
        /// replaces it whenever a non-null category is assigned.
        /// </summary>
        GearFamily _selectedFly;

        private MvxInteraction<TextInputAction> _requestHookSizeTextInteraction = new MvxInteraction<TextInputAction>();
        private MvxInteraction<TextInputAction> _requestNameInteraction = new MvxInteraction<TextInputAction>();

        public AddFlyViewModel()
        {
            
        }

        readonly FlyCategoryDataService _flyCategoryDataService = Mvx.IoCProvider.Resolve<FlyCategoryDataService>();
        readonly UserFlyDataService _userFlyDataService = Mvx.IoCProvider.Resolve<UserFlyDataService>();
        readonly FlyDataService _flyDataService = Mvx.IoCProvider.Resolve<FlyDataService>();
        string _name;
        string _selectedCategoryName;
        private GearCategory _selectedCategory;
        MvxObservableCollection<GearCategory> _categories = new MvxObservableCollection<GearCategory>();
        private string _hookSize;

        public string Title => IsEditingExistingGear ? "Edit Fly" : "Add Fly";

        /// <summary>
        /// Hook size is optional, so only a category and a non-blank name are needed to save.
        /// </summary>
        protected override bool RequiredFieldsArePopulated =>
            SelectedCategory != null
            && !string.IsNullOrWhiteSpace(Name);

        protected override bool FormHasUnsavedData
        {
            // True when any fly field has content or the base reports unsaved data. For example,
            // with only hook size "12" entered, the inner conjunction is false, so its negation is
            // true.
            get =>
                !(string.IsNullOrWhiteSpace(Name)
                  && SelectedCategory == null
                  && string.IsNullOrWhiteSpace(HookSize))
                || base.FormHasUnsavedData;
        }

        protected override string AnglrImageForGear => ExistingGear?.Fly?.ImageUrl;

        public IMvxInteraction<TextInputAction> RequestHookSizeTextInteraction => _requestHookSizeTextInteraction;
        public IMvxInteraction<TextInputAction> RequestNameInteraction => _requestNameInteraction;
        protected override UserFly ExistingGear { get; set; }

        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);

            if (recordId != null)
            {
                // If this lookup fails, no fields are filled, and the form shows only what
                // base.Prepare set up.
                var getFlyResult = _userFlyDataService.Get((int)recordId);

                if (getFlyResult.Success)
                {
                    ExistingGear = getFlyResult.Payload;

                    ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);
                    // Setting the category calls LoadSelectedFly, which overwrites _selectedFly
                    // with the category's default fly. The assignment at the end then restores the
                    // saved fly. If that assignment moved above this line, the record would lose
                    // its own fly.
                    SelectedCategory = ExistingGear.Fly.GearCategory;
                    Notes = ExistingGear.Notes;
                    HookSize = ExistingGear.Size;
                    Name = ExistingGear.CustomFly;
                    _selectedFly = ExistingGear.Fly;
                }
            }
        }

        public void Prepare(GearFamily parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // The same ordering applies here: the category setter first loads that category's fly,
            // and the next line replaces it with the passed family.
            SelectedCategory = parameter.GearCategory;
            _selectedFly = parameter;
            ShowSaveAndCopy = false;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // If loading fails, Categories keeps the empty collection created at field
            // initialisation, and the error is only logged.
            LoadCategories();
        }

        void LoadCategories()
        {
            var categories = _flyCategoryDataService.GetAllNotDeleted();

            if (!categories.Success)
            {
                LoggingService.LogServiceResult(categories, "Error getting fly categories in AddFlyViewModel");
                return;
            }

            var categoryArray = categories.Payload;
            // Sorts the payload array in place by name, using culture-sensitive String.Compare,
            // before it is wrapped in the observable collection.
            Array.Sort(categoryArray, (a, b) => String.Compare(a.Name, b.Name));
            Categories = new MvxObservableCollection<GearCategory>(categoryArray);
        }

        void LoadSelectedFly()
        {
            var flyResult = _flyDataService.GetFlyForCategory(SelectedCategory);

            if (!flyResult.Success)
            {
                LoggingService.LogServiceResult(flyResult,
                    $"Error getting fly for Category server id {SelectedCategory.Id}");
                return;
            }

            _selectedFly = flyResult.Payload;

            // Passes the looked-up fly's ImageUrl to LoadAnglrImage. A failed lookup returns early
            // and leaves both the previous fly and the previous image in place.
            LoadAnglrImage(_selectedFly.ImageUrl);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public MvxObservableCollection<GearCategory> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        public string SelectedCategoryName
        {
            get => _selectedCategoryName;
            set => SetProperty(ref _selectedCategoryName, value);
        }

        public GearCategory SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                // The bool from SetProperty is ignored, so every non-null assignment reloads the
                // fly, even when the category has not changed. Setting null clears the name but
                // keeps the last _selectedFly.
                SetProperty(ref _selectedCategory, value);
                SelectedCategoryName = _selectedCategory?.Name;

                if (_selectedCategory != null)
                {
                    LoadSelectedFly();
                }
            }
        }

        public string HookSize
        {
            get => _hookSize;
            set => SetProperty(ref _hookSize, value);
        }

        /// <summary>
        /// Each read of this property builds a new command.
        /// </summary>
        public IMvxCommand NameSelectedCommand => new MvxCommand(() =>
        {
            // The prompt opens with an empty string rather than the current Name, and the callback
            // overwrites Name with whatever text is entered.
            TextInputAction textAction = new TextInputAction(
                "Name",
                "Enter the Name of your Fly",
                string.Empty,
                TextInputType.Text,
                null,
                TextFormat.Normal,
                "Save")
            {
                Callback = (text) => Name = text,
            };

            _requestNameInteraction.Raise(textAction);
        });

        public IMvxCommand ClearCategoryCommand => new MvxCommand(() => SelectedCategory = null);

        public IMvxCommand HookSizeSelectedCommand => new MvxCommand(() =>
        {
            TextInputAction textAction = new TextInputAction(
                "Hook Size",
                "Enter the hook size of your fly",
                string.Empty,
                TextInputType.Text,
                null,
                TextFormat.Normal,
                "Save")
            {
                Callback = (text) => HookSize = text,
            };

            _requestHookSizeTextInteraction.Raise(textAction);
        });

        /// <summary>
        /// SavePhoto runs first, and the URL it returns is stored on the record. ExistingGearId
        /// supplies the Id, so the service can tell an edit from a new entry.
        /// </summary>
        protected override ServiceResult<PelraRio.Domain.UserGear.UserGear> SaveRecord()
        {
            string imageUrl = SavePhoto();

            UserFly userFly = new UserFly
            {
                Id = ExistingGearId,
                Notes = NotesToSave(),
                ImageUrl = imageUrl,
                Size = HookSize,
                GearFamily = _selectedFly,
                CustomFly = Name
            };

            var saveUserFlyResult = _userFlyDataService.SaveUserFly(userFly);

            // Re-wraps the UserFly result as a UserGear result, because the base class expects
            // that result type.
            if (saveUserFlyResult.Failure) return ServiceResult<PelraRio.Domain.UserGear.UserGear>.IsFailure(saveUserFlyResult);
            return ServiceResult<PelraRio.Domain.UserGear.UserGear>.IsSuccess(saveUserFlyResult.Payload);
        }
    }
}
