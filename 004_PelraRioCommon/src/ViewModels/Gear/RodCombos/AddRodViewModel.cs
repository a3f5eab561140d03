/*
 * Runs the add-or-edit rod form as a cascade: choosing a category loads its brands, and choosing a
 * brand loads that brand's rod models. Each picker also has a free-text option, which is requested
 * through an interaction the view answers. Every upstream setter clears the selection below it, so
 * category, brand and rod must be assigned in that order. The Prepare overloads seed the form from
 * a record id, a saved user rod, a preselected brand or a catalog rod, and Initialize fills the
 * category, power and action lists. Saving checks the required fields, folds feet and inches into
 * one inch count and closes with the new user rod as the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Gear.RodCombos
{
    /// <summary>
    /// The three view-model interfaces let navigation pass in a user rod, a catalog rod or a brand,
    /// each matching one of the Prepare overloads.
    /// </summary>
    public class AddRodViewModel : AddRodComboBaseViewModel<UserRod>,
        IMvxViewModel<UserRod, IEnumerable<UserRod>>,
        IMvxViewModel<Rod, IEnumerable<UserRod>>,
        IMvxViewModel<Brand, IEnumerable<PelraRio.Domain.UserGear.UserGear>>
    {
        /// <summary>
        /// There are four interactions, one per free-text field. A command raises one with a
        /// TextInputAction, and the view prompts and hands the entered text to its Callback.
        /// </summary>
        private readonly MvxInteraction<TextInputAction> _requestUserDefinedBrandInteraction =
            new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestUserDefinedBrandInteraction =>
            _requestUserDefinedBrandInteraction;

        private readonly MvxInteraction<TextInputAction> _requestUserDefinedRodInteraction =
            new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestUserDefinedRodInteraction =>
            _requestUserDefinedRodInteraction;

        private readonly MvxInteraction<TextInputAction> _requestLengthFeetTextInteraction =
            new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestLengthFeetInteraction =>
            _requestLengthFeetTextInteraction;

        private readonly MvxInteraction<TextInputAction> _requestLengthInchesInteraction =
            new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestLengthInchesInteraction =>
            _requestLengthInchesInteraction;

        /// <summary>
        /// These services are resolved from the MvvmCross IoC container as the fields initialise,
        /// rather than passed through the constructor.
        /// </summary>
        private readonly RodCategoryDataService _rodTypeDataService = Mvx.IoCProvider.Resolve<RodCategoryDataService>();
        private readonly RodDataService _rodDataService = Mvx.IoCProvider.Resolve<RodDataService>();
        private readonly UserRodDataService _userRodDataService = Mvx.IoCProvider.Resolve<UserRodDataService>();
        private MvxObservableCollection<GearCategory> _rodCategories = new MvxObservableCollection<GearCategory>();
        private MvxObservableCollection<Brand> _Brands = new MvxObservableCollection<Brand>();
        private MvxObservableCollection<RodPower> _rodPowers = new MvxObservableCollection<RodPower>();
        private MvxObservableCollection<RodAction> _rodActions = new MvxObservableCollection<RodAction>();
        private MvxObservableCollection<Rod> _rods = new MvxObservableCollection<Rod>();

        public string Title => IsEditingExistingGear ? "Edit Rod" : "Add Rod";

        /// <summary>
        /// The brand counts as present whether it was picked or typed, because both paths write
        /// SelectedBrandName. The rod name likewise comes from either a picked or a typed rod.
        /// </summary>
        protected override bool RequiredFieldsArePopulated => SelectedRodCategory != null &&
                                                              !string.IsNullOrWhiteSpace(SelectedBrandName) &&
                                                              !string.IsNullOrWhiteSpace(SelectedRodName);

        protected override bool FormHasUnsavedData => SelectedRodCategory != null || SelectedBrand != null ||
                                                      SelectedRodPower != null || SelectedRodAction != null
                                                      || !string.IsNullOrWhiteSpace(LengthFeet) ||
                                                      !string.IsNullOrWhiteSpace(LengthInches) || base.FormHasUnsavedData;

        protected override string AnglrImageForGear => SelectedRod?.ImageUrl;

        private string _selectedRodCategoryName;
        private GearCategory _selectedRodCategory;

        private string _userDefinedBrand;
        private string _selectedBrandName;
        private Brand _selectedBrand;

        private string _selectedRodPowerName;
        private RodPower? _selectedRodPower;

        private string _selectedRodActionName;
        private RodAction? _selectedRodAction;

        private string _userDefinedRod;
        private string _selectedRodName;
        private Rod _selectedRod;

        private string _lengthFeet;
        private string _lengthInches;

        protected override UserRod ExistingGear { get; set; }

        /// <summary>
        /// Loads the stored rod by id for editing. With no id, or when the lookup fails, the form
        /// stays empty and nothing is logged.
        /// </summary>
        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);
            if (!recordId.HasValue) return;

            var response = _userRodDataService.Get(recordId.Value);
            if (response.Success)
            {
                PopulateDataForEditing(response.Payload);
            }
        }

        /// <summary>
        /// Only a rod that has an id puts the form into editing. A null rod, or one without an id,
        /// is ignored.
        /// </summary>
        public void Prepare(UserRod userRod)
        {
            if (userRod != null && userRod.Id.HasValue)
            {
                base.Prepare(userRod.Id);
                PopulateDataForEditing(userRod);
            }
        }

        /// <summary>
        /// Categories are loaded here because Prepare runs before Initialize. The default is the
        /// category whose name starts with "Baitcasting". SingleOrDefault leaves it null when none
        /// matches and throws when several do.
        /// </summary>
        public void Prepare(Brand preSelectedBrand)
        {
            LoadRodCategories();
            SelectedRodCategory =
                RodCategories.SingleOrDefault(rt => rt.Name.StartsWith("Baitcasting")); //Default to baitcasting
            SelectedBrand = preSelectedBrand; //Set Brand after category so it doesn't clear out
        }

        /// <summary>
        /// Category, then brand, then rod follows the cascade. Each setter reloads the list below
        /// and clears its selection, so any other order would lose the later picks.
        /// </summary>
        public void Prepare(Rod rod)
        {
            if (rod == null) return;

            SelectedRodCategory = rod.GearCategory;
            SelectedBrand = rod.Brand;
            SelectedRod = rod;

            ResetFieldAvailability();
        }

        private void PopulateDataForEditing(UserRod userRod)
        {
            ExistingGear = userRod;

            // A stored ImageUrl on the saved record marks the photo as user-provided.
            ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);
            
            SelectedRodCategory = ExistingGear.Rod?.GearCategory;
            SelectedBrand = ExistingGear.Rod?.Brand;

            // When the catalog rod has no brand, assigning the typed brand still loads models,
            // because LoadRodModels accepts a typed brand in place of a picked one.
            if (SelectedBrand == null)
            {
                UserDefinedBrand = ExistingGear.CustomBrand;
            }

            SelectedRod = ExistingGear.Rod;

            if (string.IsNullOrWhiteSpace(SelectedRod.Name))
            {
                UserDefinedRod = ExistingGear.CustomRod;
            }

            SelectedRodPower = ExistingGear.Power;
            SelectedRodAction = ExistingGear.Action;
            Notes = ExistingGear.Notes;

            if (ExistingGear.LengthInches != null)
            {
                // The stored length is in inches. For 80, Floor(80 / 12) gives 6 feet and 80 % 12
                // gives 8 inches, which is the reverse of the sum built in SaveCommand.
                LengthFeet = Math.Floor((double) ExistingGear.LengthInches / 12).ToString();
                LengthInches = (ExistingGear.LengthInches % 12).ToString();
            }

            ResetFieldAvailability();
        }

        /// <summary>
        /// Runs after Prepare, so reloading categories here replaces the list without touching a
        /// category chosen in Prepare.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            LoadRodCategories();
            LoadRodPowers();
            LoadRodActions();
        }

        /// <summary>
        /// Categories are sorted by name with string.Compare before they are published. On failure
        /// the previous list stays and the service result is logged.
        /// </summary>
        private void LoadRodCategories()
        {
            var response = _rodTypeDataService.GetAllNotDeleted();
            if (response.Success)
            {
                var rodCategories = response.Payload;
                Array.Sort(rodCategories, (a, b) => string.Compare(a.Name, b.Name));
                RodCategories = new MvxObservableCollection<GearCategory>(rodCategories);
            }
            else
            {
                LoggingService.LogServiceResult(response);
            }
        }

        /// <summary>
        /// With no category, the brand selection and list are emptied. Otherwise a fresh sorted
        /// list replaces the old one and SelectedBrand is reset, which runs LoadRodModels again.
        /// </summary>
        private void LoadBrands()
        {
            if (SelectedRodCategory == null)
            {
                SelectedBrand = null;
                Brands.Clear();
                return;
            }

            var response = _rodDataService.GetRodBrandsForCategory(SelectedRodCategory);
            if (response.Success)
            {
                var brandsForCategory = response.Payload;
                Array.Sort(brandsForCategory, (a, b) => string.Compare(a.Name, b.Name));
                Brands = new MvxObservableCollection<Brand>(brandsForCategory);
                SelectedBrand = null;
            }
            else
            {
                LoggingService.LogServiceResult(response);
            }
        }

        private void LoadRodPowers()
        {
            // The power and action choices are every value of their enums, not data from a
            // service.
            RodPowers = new MvxObservableCollection<RodPower>((RodPower[]) Enum.GetValues(typeof(RodPower)));
        }

        private void LoadRodActions()
        {
            RodActions = new MvxObservableCollection<RodAction>((RodAction[]) Enum.GetValues(typeof(RodAction)));
        }

        private void LoadRodModels()
        {
            // Because && binds tighter than ||, models load only when a category is set and there
            // is either a picked or a typed brand. With a typed brand, a null brand is passed to
            // the service.
            if (SelectedBrand == null && string.IsNullOrWhiteSpace(UserDefinedBrand) ||
                SelectedRodCategory == null)
            {
                return;
            }

            var response = _rodDataService.GetAllForTypeAndBrand(SelectedRodCategory, SelectedBrand);
            if (response.Success)
            {
                var giantRodList =response.Payload.Where(r => r.ConnectedDeviceType == null).ToArray(); //Filter out Connected Devices
                // Sorting happens before the split, so the entry held back as the placeholder for
                // a typed rod is the first one in name order.
                Array.Sort(giantRodList, (a, b) => string.Compare(a.Name, b.Name));
                Rods = new MvxObservableCollection<Rod>(giantRodList.Skip(1)); //Omit the empty option from view (needed for data request)
                _rodForUserDefinedRod = giantRodList[0]; //Always 1st entry from data service
                // A new model list drops any earlier rod choice.
                SelectedRod = null;
            }
            else
            {
                LoggingService.LogServiceResult(response);
            }
        }

        /// <summary>
        /// CanSelectBrand and CanSelectRod are computed, so bound views refresh only when these
        /// notifications are raised by hand.
        /// </summary>
        private void ResetFieldAvailability()
        {
            RaisePropertyChanged(() => CanSelectBrand);
            RaisePropertyChanged(() => CanSelectRod);
        }

        public bool CanSelectBrand => SelectedRodCategory != null;

        public bool CanSelectRod => CanSelectBrand && (SelectedBrand != null ||
                                                       !string.IsNullOrWhiteSpace(UserDefinedBrand));

        public string SelectedRodCategoryName
        {
            get => _selectedRodCategoryName;
            set => SetProperty(ref _selectedRodCategoryName, value);
        }

        public MvxObservableCollection<GearCategory> RodCategories
        {
            get => _rodCategories;
            set => SetProperty(ref _rodCategories, value);
        }

        public GearCategory SelectedRodCategory
        {
            get => _selectedRodCategory;
            // LoadBrands runs on every assignment, even of the same category, since SetProperty's
            // result is not checked. That resets the brand and may reload the rods.
            set
            {
                SetProperty(ref _selectedRodCategory, value);
                SelectedRodCategoryName = _selectedRodCategory?.Name;
                LoadBrands();
            }
        }

        public string UserDefinedBrand
        {
            get => _userDefinedBrand;
            // Typing a brand replaces the picked one. SelectedBrand = null runs first and blanks
            // SelectedBrandName, and then the typed text is copied in. A blank entry therefore
            // leaves the name empty, and the required-field check fails.
            set
            {
                SetProperty(ref _userDefinedBrand, value);
                SelectedBrand = null; //Clear out selected brand so it isn't given to the user in nothing is selected
                if (!string.IsNullOrWhiteSpace(_userDefinedBrand))
                {
                    SelectedBrandName = _userDefinedBrand;
                }
                ResetFieldAvailability();
            }
        }

        public string SelectedBrandName
        {
            get => _selectedBrandName;
            set => SetProperty(ref _selectedBrandName, value);
        }

        public Brand SelectedBrand
        {
            get => _selectedBrand;
            set
            {
                SetProperty(ref _selectedBrand, value);
                // A picked brand replaces any typed brand. The field is cleared directly, because
                // the UserDefinedBrand setter would clear SelectedBrand again.
                if (_selectedBrand != null) SetProperty(ref _userDefinedBrand, null, nameof(UserDefinedBrand));
                SelectedBrandName = _selectedBrand?.Name;
                // Loading models resets SelectedRod, so any rod must be assigned after the brand.
                LoadRodModels();
                ResetFieldAvailability();
            }
        }

        public MvxObservableCollection<Brand> Brands
        {
            get => _Brands;
            set => SetProperty(ref _Brands, value);
        }

        public string SelectedRodPowerName
        {
            get => _selectedRodPowerName;
            set => SetProperty(ref _selectedRodPowerName, value);
        }

        public MvxObservableCollection<RodPower> RodPowers
        {
            get => _rodPowers;
            set => SetProperty(ref _rodPowers, value);
        }

        public RodPower? SelectedRodPower
        {
            get => _selectedRodPower;
            set
            {
                SetProperty(ref _selectedRodPower, value);
                // The label uses the enum's description text, and clearing the power clears the
                // label too.
                SelectedRodPowerName = _selectedRodPower?.GetDescription();
            }
        }

        public string SelectedRodActionName
        {
            get => _selectedRodActionName;
            set => SetProperty(ref _selectedRodActionName, value);
        }

        public MvxObservableCollection<RodAction> RodActions
        {
            get => _rodActions;
            set => SetProperty(ref _rodActions, value);
        }

        public RodAction? SelectedRodAction
        {
            get => _selectedRodAction;
            set
            {
                SetProperty(ref _selectedRodAction, value);
                SelectedRodActionName = value?.GetDescription();
            }
        }

        public MvxObservableCollection<Rod> Rods
        {
            get => _rods;
            set => SetProperty(ref _rods, value);
        }

        /// <summary>
        /// Placeholder rod captured by LoadRodModels. When a rod name is typed it stands in as
        /// SelectedRod, so SaveCommand's rod check passes and the saved rod links to it.
        /// </summary>
        private Rod _rodForUserDefinedRod { get; set; }

        public string UserDefinedRod
        {
            get => _userDefinedRod;
            // Unlike UserDefinedBrand, this does not clear the picked rod; the text-input callback
            // swaps in the placeholder itself. Blank text leaves the previous SelectedRodName in
            // place.
            set
            {
                SetProperty(ref _userDefinedRod, value);
                if (!string.IsNullOrWhiteSpace(_userDefinedRod))
                {
                    SelectedRodName = _userDefinedRod;
                }
            }
        }

        public string SelectedRodName
        {
            get => _selectedRodName;
            set => SetProperty(ref _selectedRodName, value);
        }

        public Rod SelectedRod
        {
            get => _selectedRod;
            set
            {
                SetProperty(ref _selectedRod, value);
                // The catalog image loads without being awaited; Ignore discards the task, so the
                // setter returns at once.
                LoadAnglrImage(_selectedRod?.ImageUrl).Ignore();

                // Clearing the rod also clears SelectedRodName, which makes
                // RequiredFieldsArePopulated false.
                SelectedRodName = _selectedRod?.Name;
                if (value != null && value.Name != null)
                    UserDefinedRod = null; //Selecting an option from the picker means the user doesn't want a custom one
            }
        }

        public string LengthFeet
        {
            get => _lengthFeet;
            set => SetProperty(ref _lengthFeet, value);
        }

        public string LengthInches
        {
            get => _lengthInches;
            set => SetProperty(ref _lengthInches, value);
        }

        /// <summary>
        /// Each access builds a new command. Clearing cascades from category to brand to rod, so
        /// clearing a higher field empties every field below it.
        /// </summary>
        public IMvxCommand ClearCategoryCommand => new MvxCommand(() =>
        {
            SelectedRodCategory = null;
            ClearBrandCommand.Execute();
            ResetFieldAvailability();
        });

        public IMvxCommand ClearBrandCommand => new MvxCommand(() =>
        {
            SelectedBrand = null;
            UserDefinedBrand = null;
            ClearRodCommand.Execute();
            ResetFieldAvailability();
        });

        public IMvxCommand ClearRodCommand => new MvxCommand(() =>
        {
            SelectedRod = null;
            UserDefinedRod = null;
            ResetFieldAvailability();
        });

        public IMvxCommand ClearPowerCommand => new MvxCommand(() => { SelectedRodPower = null; });

        public IMvxCommand ClearActionCommand => new MvxCommand(() => { SelectedRodAction = null; });

        public IMvxCommand UserDefinedBrandSelectedCommand => new MvxCommand(() =>
        {
            // Whatever text the Callback receives becomes the typed brand and replaces any picked
            // brand.
            var action = new TextInputAction("Brand",
                "Enter the Brand",
                string.Empty,
                TextInputType.Text,
                null)
            {
                Callback = (text) =>
                {
                    UserDefinedBrand = text;
                }
            };
            _requestUserDefinedBrandInteraction.Raise(action);
        });

        public IMvxCommand UserDefinedRodSelectedCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction("Name",
                "Enter the Rod name",
                string.Empty,
                TextInputType.Text,
                null)
            {
                Callback = (text) =>
                {
                    UserDefinedRod = text;
                    // The field is set directly, skipping the setter. SelectedRodName keeps the
                    // typed text instead of the placeholder's name, and no change notification is
                    // raised. The catalog image is then cleared.
                    _selectedRod = _rodForUserDefinedRod;
                    LoadAnglrImage(null).Ignore();
                }
            };
            _requestUserDefinedRodInteraction.Raise(action);
        });

        public IMvxCommand LengthFeetSelectedCommand => new MvxCommand(() =>
        {
            // The length arrives as text. The Integer input type only guides the view, and parsing
            // waits until SaveCommand.
            var action = new TextInputAction("Length (feet)",
                "Enter the length (in feet) of your Rod",
                string.Empty,
                TextInputType.Integer,
                null)
            {
                Callback = (text) =>
                {
                    LengthFeet = text;
                }
            };
            _requestLengthFeetTextInteraction.Raise(action);
        });

        public IMvxCommand LengthInchesSelectedCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction("Length (inches)",
                "Enter the length (in inches) of your Rod",
                string.Empty,
                TextInputType.Integer,
                null)
            {
                Callback = (text) =>
                {
                    LengthInches = text;
                }
            };
            _requestLengthInchesInteraction.Raise(action);
        });

        public IMvxAsyncCommand SaveCommand => new MvxAsyncCommand(async () =>
        {
            // Checks run in order: required fields first, then a rod object. A typed rod name only
            // has a rod object once the placeholder has been assigned.
            if (!RequiredFieldsArePopulated)
            {
                InvokeShowMessage("Error", "Please enter all required information");
                return;
            }

            if (SelectedRod == null)
            {
                InvokeShowMessage("Error", "You must select or enter a Rod Model");
                return;
            }

            // Feet and inches are optional and added together. "6" and "8" give 6 * 12 + 8 = 80,
            // "6" alone gives 72, and "8" alone gives 8. Text that does not parse as an int is
            // skipped, and when neither parses the length stays null.
            int? lengthInches = null;
            if (int.TryParse(LengthFeet, out var feetInt))
            {
                lengthInches = feetInt * 12; //Convert feet to inches and add inches if needed
            }

            if (int.TryParse(LengthInches, out var inchesInt))
            {
                lengthInches = lengthInches == null ? inchesInt : lengthInches + inchesInt;
            }

            var photoPath = SavePhoto();
            // The typed brand and rod names are saved alongside the rod object, which is the
            // placeholder when the name was typed.
            var userRod = new UserRod()
            {
                Id = ExistingGearId,
                Notes = NotesToSave(),
                CustomBrand = UserDefinedBrand,
                CustomRod = UserDefinedRod,
                LengthInches = lengthInches,
                GearFamily = SelectedRod,
                Power = SelectedRodPower,
                Action = SelectedRodAction,
                ImageUrl = photoPath
            };
            // The new rod goes back to the caller as a one-element sequence of user gear.
            await NavigationService.Close<IEnumerable<PelraRio.Domain.UserGear.UserGear>>(this, new[] {userRod});
        });

        protected override async Task CloseAsync()
        {
            // When ShouldClose allows it, the rod as it was before editing is returned. For a new
            // rod ExistingGear was never set, so the array holds null.
            if (await ShouldClose())
            {
                await NavigationService.Close<IEnumerable<PelraRio.Domain.UserGear.UserGear>>(this, new UserRod[] {ExistingGear});
            }
        }
    }
}
