/*
 * Drives the add/edit reel form. The user picks a reel category, then a brand from those the reel
 * data service returns for that category, then a model for that category and brand. Instead of a
 * catalog brand or model, the user can type a custom one through text-input interactions. Each
 * selection setter reloads the next list and clears later choices, so the category must be set
 * before the brand and the brand before the model. The Prepare overloads fill the form from a
 * saved user reel, a catalog reel or a preselected brand. SaveCommand builds a UserReel and hands
 * it back as the navigation close result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Gear.RodCombos
{
    /// <summary>
    /// Implements three MvvmCross parameter interfaces, so the form can be opened with a user reel
    /// to edit, a brand to preselect or a catalog reel to prefill; each has its own Prepare
    /// overload.
    /// </summary>
    public class AddReelViewModel : AddRodComboBaseViewModel<UserReel>,
        IMvxViewModel<UserReel, IEnumerable<UserReel>>,
        IMvxViewModel<Brand, IEnumerable<PelraRio.Domain.UserGear.UserGear>>,
        IMvxViewModel<Reel, IEnumerable<UserReel>>
    {
        private readonly ReelDataService _reelDataService = Mvx.IoCProvider.Resolve<ReelDataService>();
        private readonly ReelCategoryDataService _reelCategoryDataService = Mvx.IoCProvider.Resolve<ReelCategoryDataService>();
        private readonly UserReelDataService _userReelDataService = Mvx.IoCProvider.Resolve<UserReelDataService>();
        /// <summary>
        /// Each interaction is raised by a command below with a TextInputAction whose Callback
        /// writes the typed text into a property; raising it has no visible effect unless a view
        /// has subscribed.
        /// </summary>
        private MvxInteraction<TextInputAction> _requestReelModelNumberInteraction = new MvxInteraction<TextInputAction>();
        private MvxInteraction<TextInputAction> _requestUserDefinedReelBrandInteraction = new MvxInteraction<TextInputAction>();
        private MvxInteraction<TextInputAction> _requestUserDefinedReelInteraction = new MvxInteraction<TextInputAction>();
        private MvxInteraction<TextInputAction> _requestReelGearRatioInteraction = new MvxInteraction<TextInputAction>();
        /// <summary>
        /// These brand fields form a separate selection that only triggers a reload of reel
        /// categories; the brand that is saved comes from the reel brand fields further down.
        /// </summary>
        private string _userDefinedBrand;
        private string _selectedBrandName;
        private Brand _selectedBrand;
        private MvxObservableCollection<Brand> _brands = new MvxObservableCollection<Brand>();

        private GearCategory _selectedReelCategory;
        private string _selectedReelCategoryName;
        private MvxObservableCollection<GearCategory> _reelCategories = new MvxObservableCollection<GearCategory>();

        private string _userDefinedReelBrand;
        private string _selectedReelBrandName;
        private MvxObservableCollection<Brand> _reelBrands = new MvxObservableCollection<Brand>();

        private Brand _selectedReelBrand;

        private GearFamily _selectedModel;
        private string _userDefinedModel;
        private string _selectedModelName;
        private MvxObservableCollection<Reel> _models = new MvxObservableCollection<Reel>();

        private string _reelModelNumber;

        private string _reelGearRatio;

        public string Title => IsEditingExistingGear ? "Edit Reel" : "Add Reel";

        /// <summary>
        /// The model is not checked here; SaveCommand also requires SelectedModel, which a typed
        /// model name gets from a placeholder reel.
        /// </summary>
        protected override bool RequiredFieldsArePopulated => SelectedReelCategory != null
                                                              && !string.IsNullOrWhiteSpace(SelectedReelBrandName)
                                                              && !string.IsNullOrWhiteSpace(SelectedReelCategoryName);

        /// <summary>
        /// True when any of the five fields holds a value or the base class reports unsaved data;
        /// for example, with only a gear ratio of "5.2" entered, the inner conjunction is false and
        /// the negation is true.
        /// </summary>
        protected override bool FormHasUnsavedData => !(SelectedReelCategory == null
                                                        && string.IsNullOrWhiteSpace(SelectedReelBrandName)
                                                        && string.IsNullOrWhiteSpace(SelectedReelCategoryName)
                                                        && string.IsNullOrWhiteSpace(ReelModelNumber)
                                                        && string.IsNullOrWhiteSpace(ReelGearRatio))
                                                      || base.FormHasUnsavedData;

        protected override string AnglrImageForGear => SelectedModel?.ImageUrl;

        public IMvxInteraction<TextInputAction> RequestReelModelNumberInteraction => _requestReelModelNumberInteraction;
        public IMvxInteraction<TextInputAction> RequestUserDefinedReelBrandInteraction => _requestUserDefinedReelBrandInteraction;
        public IMvxInteraction<TextInputAction> RequestUserDefinedReelInteraction => _requestUserDefinedReelInteraction;
        public IMvxInteraction<TextInputAction> RequestReelGearRatioInteraction => _requestReelGearRatioInteraction;

        protected override UserReel ExistingGear { get; set; }

        /// <summary>
        /// Runs the base preparation first, then loads the user reel by id; a failed lookup is not
        /// logged and leaves every field empty.
        /// </summary>
        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);

            if (!recordId.HasValue) return;

            var getResult = _userReelDataService.Get(recordId.Value);
            if (getResult.Success)
            {
                PopulateDataForEditing(getResult.Payload);
            }
        }

        /// <summary>
        /// A reel without an Id is ignored entirely, so the form opens blank.
        /// </summary>
        public void Prepare(UserReel userReel)
        {
            if (userReel?.Id != null)
            {
                base.Prepare(userReel.Id);
                PopulateDataForEditing(userReel);
            }
        }

        /// <summary>
        /// Order matters: setting the category reloads brands and clears the brand, and setting the
        /// brand reloads models and clears the model, so each value must be assigned after the one
        /// it depends on.
        /// </summary>
        public void Prepare(Reel reel)
        {
            SelectedReelCategory = reel.GearCategory;
            SelectedReelBrand = reel.Brand;
            SelectedModel = reel;
            ResetFieldAvailability();
        }

        /// <summary>
        /// Custom brand and model are assigned after the catalog selections. A non-blank custom
        /// brand clears SelectedReelBrand, and selecting a named model clears UserDefinedModel, so
        /// reversing the order would wipe the custom text.
        /// </summary>
        private void PopulateDataForEditing(UserReel userReel)
        {
            ExistingGear = userReel;
            ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);
            SelectedReelCategory = ExistingGear.GearFamily?.GearCategory;
            SelectedReelBrand = ExistingGear.GearFamily?.Brand;
            SelectedModel = ExistingGear.GearFamily;
            UserDefinedReelBrand = ExistingGear.CustomBrand;
            UserDefinedModel = ExistingGear.CustomReel;
            ReelModelNumber = ExistingGear.ModelNumber;
            ReelGearRatio = ExistingGear.GearRatio.ToString();
            Notes = ExistingGear.Notes;
            ResetFieldAvailability();
        }

        public void Prepare(Brand preSelectedBrand)
        {
            // Looks the category up by exact name in whatever ReelCategories holds at that moment;
            // the result is null if no category has that name, and SingleOrDefault throws if two
            // do.
            SelectedReelCategory = ReelCategories.SingleOrDefault(rt => rt.Name == "Casting Reel");
            SelectedBrand = preSelectedBrand;
        }

        public MvxObservableCollection<Brand> Brands
        {
            get => _brands;
            set => SetProperty(ref _brands, value);
        }

        /// <summary>
        /// A non-blank custom brand drops SelectedBrand and reloads categories; SelectedBrandName
        /// always follows this value, even when it is cleared to null.
        /// </summary>
        public string UserDefinedBrand
        {
            get => _userDefinedBrand;
            set
            {
                SetProperty(ref _userDefinedBrand, value);
                if (!string.IsNullOrWhiteSpace(_userDefinedBrand))
                {
                    SelectedBrand = null;
                    
                    LoadReelCategories();
                }

                SelectedBrandName = _userDefinedBrand;
            }
        }

        public string SelectedBrandName
        {
            get => _selectedBrandName;
            set => SetProperty(ref _selectedBrandName, value);
        }

        /// <summary>
        /// The two brand setters clear each other only on non-null values, so they do not recurse
        /// endlessly. SelectedBrandName is assigned after the nested UserDefinedBrand setter has
        /// written null, so the catalog name wins.
        /// </summary>
        public Brand SelectedBrand
        {
            get => _selectedBrand;
            set
            {
                SetProperty(ref _selectedBrand, value);
                if (_selectedBrand != null)
                {
                    UserDefinedBrand = null;
                }
                

                SelectedBrandName = _selectedBrand?.Name;
                ResetFieldAvailability();
                LoadReelCategories();
            }
        }

        /// <summary>
        /// Categories are loaded here, and again whenever the Brand selection changes.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            LoadReelCategories();
        }
        

        /// <summary>
        /// On success, ReelCategories is replaced with a new collection sorted by name; on failure
        /// the old list stays and the result is logged.
        /// </summary>
        private void LoadReelCategories()
        {
            var result = _reelCategoryDataService.GetAllNotDeleted();
            if (result.Success)
            {
                var sortedReelCategories = result.Payload;
                // Array.Sort reorders the payload array in place; string.Compare places null names
                // before all others.
                Array.Sort(sortedReelCategories, (a, b) => string.Compare(a.Name, b.Name));
                ReelCategories = new MvxObservableCollection<GearCategory>(sortedReelCategories);
            }
            else
            {
                LoggingService.LogServiceResult(result);
            }
        }

        /// <summary>
        /// Called on every category change. It clears the model, loads the brands returned for the
        /// new category, and resets SelectedReelBrand, which also empties SelectedReelBrandName.
        /// With no category it only clears the model and leaves ReelBrands as they were.
        /// </summary>
        private void LoadMBrands()
        {
            SelectedModel = null;
            if (SelectedReelCategory == null)
            {
                return;
            }

            
            
            var result = _reelDataService.GetReelBrandsForCategory(SelectedReelCategory);
            if (result.Success)
            {
                var sortedReelBrands = result.Payload;
                Array.Sort(sortedReelBrands, (a, b) => string.Compare(a.Name, b.Name));
                ReelBrands = new MvxObservableCollection<Brand>(sortedReelBrands);
                SelectedReelBrand = null;
            }
            else
            {
                LoggingService.LogServiceResult(result);
            }
            

            ResetFieldAvailability();
        }

        /// <summary>
        /// Needs both a category and a catalog brand. With a custom brand it returns before
        /// clearing SelectedModel, so the current model survives; PopulateDataForEditing relies on
        /// that when it sets a custom brand after the model.
        /// </summary>
        private void LoadReelModelsForBrand()
        {
            if (SelectedReelCategory == null || SelectedReelBrand == null)
            {
                return;
            }

            SelectedModel = null;
            var result = _reelDataService.GetAllForCategoryAndBrand(SelectedReelCategory, SelectedReelBrand);
            if (result.Success)
            {
                var sortedReels = result.Payload;
                Array.Sort(sortedReels, (a, b) => string.Compare(a.Name, b.Name));
                // Reels with blank names are left out of the pick list;
                // UserDefinedReelSelectedCommand uses such a reel as the record behind a typed
                // model name.
                this.Models = new MvxObservableCollection<Reel>(sortedReels.Where(r => !string.IsNullOrWhiteSpace(r.Name)));
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error getting reel models for brand id {SelectedReelBrand?.Id}");
            }

            ResetFieldAvailability();
        }

        /// <summary>
        /// CanSelectBrand and CanSelectModel are computed and raise no change notice of their own,
        /// so every setter that affects them calls this.
        /// </summary>
        private void ResetFieldAvailability()
        {
            RaisePropertyChanged(nameof(CanSelectBrand));
            RaisePropertyChanged(nameof(CanSelectModel));
        }

        public bool CanSelectBrand => SelectedReelCategory != null;
        /// <summary>
        /// A typed brand counts as much as a catalog brand, so entering a custom brand still
        /// enables the model step.
        /// </summary>
        public bool CanSelectModel => CanSelectBrand && (SelectedReelBrand != null || !string.IsNullOrWhiteSpace(UserDefinedReelBrand));

        public MvxObservableCollection<GearCategory> ReelCategories
        {
            get => _reelCategories;
            set => SetProperty(ref _reelCategories, value);
        }

        /// <summary>
        /// Changing the category cascades: LoadMBrands clears the model and the brand, so those
        /// must be chosen again.
        /// </summary>
        public GearCategory SelectedReelCategory
        {
            get => _selectedReelCategory;
            set
            {
                SetProperty(ref _selectedReelCategory, value);
                SelectedReelCategoryName = _selectedReelCategory?.Name;
                LoadMBrands();
            }
        }

        public string SelectedReelCategoryName
        {
            get => _selectedReelCategoryName;
            set => SetProperty(ref _selectedReelCategoryName, value);
        }

        /// <summary>
        /// Blank text leaves the catalog brand and SelectedReelBrandName untouched; non-blank text
        /// replaces the catalog brand and becomes the displayed brand name.
        /// </summary>
        public string UserDefinedReelBrand
        {
            get => _userDefinedReelBrand;
            set
            {
                SetProperty(ref _userDefinedReelBrand, value);
                if (!string.IsNullOrWhiteSpace(_userDefinedReelBrand))
                {
                    SelectedReelBrand = null;
                    SelectedReelBrandName = _userDefinedReelBrand;
                }

                ResetFieldAvailability();
            }
        }

        public MvxObservableCollection<Brand> ReelBrands
        {
            get => _reelBrands;
            set => SetProperty(ref _reelBrands, value);
        }

        public string SelectedReelBrandName
        {
            get => _selectedReelBrandName;
            set => SetProperty(ref _selectedReelBrandName, value);
        }

        /// <summary>
        /// Selecting a catalog brand clears the custom one and reloads models. Setting null empties
        /// the name, and because LoadReelModelsForBrand then returns early, the current model and
        /// list are kept.
        /// </summary>
        public Brand SelectedReelBrand
        {
            get => _selectedReelBrand;
            set
            {
                SetProperty(ref _selectedReelBrand, value);
                if (_selectedReelBrand != null)
                {
                    UserDefinedReelBrand = null;
                }

                SelectedReelBrandName = _selectedReelBrand?.Name;
                LoadReelModelsForBrand();
                ResetFieldAvailability();
            }
        }

        public MvxObservableCollection<Reel> Models
        {
            get => _models;
            set => SetProperty(ref _models, value);
        }

        /// <summary>
        /// The image load is started without awaiting. A named model clears the custom model name,
        /// while null or a placeholder with a null name keeps it.
        /// </summary>
        public GearFamily SelectedModel
        {
            get => _selectedModel;
            set
            {
                SetProperty(ref _selectedModel, value);

                LoadAnglrImage(value?.ImageUrl).Ignore();
                SelectedModelName = _selectedModel?.Name;
                if (value != null && value.Name != null) UserDefinedModel = null;
            }
        }

        /// <summary>
        /// Only non-blank text updates SelectedModelName; clearing this to null leaves
        /// SelectedModelName as it was.
        /// </summary>
        public string UserDefinedModel
        {
            get => _userDefinedModel;
            set
            {
                SetProperty(ref _userDefinedModel, value);
                if (!string.IsNullOrWhiteSpace(_userDefinedModel))
                {
                    SelectedModelName = _userDefinedModel;
                }
            }
        }

        public string SelectedModelName
        {
            get => _selectedModelName;
            set => SetProperty(ref _selectedModelName, value);
        }

        public string ReelModelNumber
        {
            get => _reelModelNumber;
            set => SetProperty(ref _reelModelNumber, value);
        }

        public string ReelGearRatio
        {
            get => _reelGearRatio;
            set => SetProperty(ref _reelGearRatio, value);
        }

        /// <summary>
        /// A new command object is built on every get. Clearing cascades from category to brand to
        /// model through the nested commands.
        /// </summary>
        public IMvxCommand ClearCategoryCommand => new MvxCommand(() =>
        {
            SelectedReelCategory = null;
            ClearBrandCommand.Execute();
            ResetFieldAvailability();
        });

        public IMvxCommand ClearBrandCommand => new MvxCommand(() =>
        {
            SelectedReelBrand = null;
            UserDefinedReelBrand = null;
            ClearReelCommand.Execute();
            ResetFieldAvailability();
        });

        public IMvxCommand ClearReelCommand => new MvxCommand(() =>
        {
            SelectedModel = null;
            UserDefinedModel = null;
            ResetFieldAvailability();
        });

        public IMvxCommand ReelModelNumberSelectedCommand => new MvxCommand(() =>
        {
            var input = new TextInputAction("Model Number", "Enter the Model Number of your Reel", string.Empty, TextInputType.Text, null, TextFormat.Normal, "Save")
            {
                Callback = text => ReelModelNumber = text
            };

            _requestReelModelNumberInteraction.Raise(input);
        });

        /// <summary>
        /// Text that does not parse as a decimal in the current culture is ignored, leaving
        /// ReelGearRatio unchanged. Values above 9.9 are capped, so typing 12.5 stores "9.9" and
        /// shows a toast.
        /// </summary>
        public IMvxCommand ReelGearRatioSelectedCommand => new MvxCommand(() =>
        {
            var input = new TextInputAction("Gear Ratio", "Enter the Gear Ratio of your Reel", string.Empty, TextInputType.Decimal, null, TextFormat.Normal, "Save")
            {
                Callback = text =>
                {
                    if (decimal.TryParse(text, out var gearRatio))
                    {
                        if (gearRatio > 9.9m)
                        {
                            gearRatio = 9.9m;
                            InvokeToast("Max ratio is 9.9", null, "FontAwesome5BrandsRegular", "#f7b73a");
                        }
                        ReelGearRatio = gearRatio.ToString();
                    }
                }
            };

            _requestReelGearRatioInteraction.Raise(input);
        });

        /// <summary>
        /// Empty text is passed through as is; the setter then leaves the catalog brand in place.
        /// </summary>
        public IMvxCommand UserDefinedReelBrandSelectedCommand => new MvxCommand(() =>
        {
            var input = new TextInputAction("Reel Brand", "Enter the Brand of your Reel", string.Empty, TextInputType.Text, null, TextFormat.Normal, "Save")
            {
                Callback = text => UserDefinedReelBrand = text
            };

            _requestUserDefinedReelBrandInteraction.Raise(input);
        });

        /// <summary>
        /// Blank text is ignored. Otherwise the first blank-named reel for the current category and
        /// brand becomes SelectedModel. The typed name is set afterwards, because the SelectedModel
        /// setter may clear UserDefinedModel. If no such reel exists, SelectedModel is null and
        /// SaveCommand refuses to save.
        /// </summary>
        public IMvxCommand UserDefinedReelSelectedCommand => new MvxCommand(() =>
        {
            var input = new TextInputAction("Reel Model", "Enter the Model of your Reel", string.Empty, TextInputType.Text, null, TextFormat.Normal, "Save")
            {
                Callback = text =>
                {
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        var getResult = _reelDataService.GetAllForCategoryAndBrand(SelectedReelCategory, SelectedReelBrand);
                        if (getResult.Success)
                        {
                            var reelWithNoModelName = getResult.Payload.FirstOrDefault(l => string.IsNullOrWhiteSpace(l.Name));
                            SelectedModel = reelWithNoModelName;

                            UserDefinedModel = text;
                        }
                    }
                }
            };

            _requestUserDefinedReelInteraction.Raise(input);
        });

        /// <summary>
        /// Gear ratio text that does not parse is saved as null. Brand and category are written
        /// onto the selected GearFamily object itself before it is attached. The new UserReel,
        /// carrying ExistingGearId, goes back as the single-item close result.
        /// </summary>
        public IMvxAsyncCommand SaveCommand => new MvxAsyncCommand(async () =>
        {
            if (!RequiredFieldsArePopulated || SelectedModel == null)
            {
                InvokeShowMessage("Error", "You must fill out all required fields"); //must at least have gear brand and model, user can select brand/model or enter-in their own
                return;
            }

            decimal? parsedGearRatio = null;
            if (decimal.TryParse(ReelGearRatio, out var gearRatioDecimal))
            {
                parsedGearRatio = gearRatioDecimal;
            }

            var photoPath = SavePhoto();

            if (SelectedModel != null && SelectedReelBrand != null)
            {
                SelectedModel.Brand = SelectedReelBrand;
            }

            if (SelectedModel != null && SelectedReelCategory != null)
            {
                SelectedModel.GearCategory = SelectedReelCategory;
            }

            var userReel = new UserReel() //bind control values to our user's reel and close
            {
                Id = ExistingGearId,
                Notes = NotesToSave(),
                CustomBrand = UserDefinedReelBrand,
                CustomReel = UserDefinedModel,
                GearFamily = SelectedModel,
                ModelNumber = ReelModelNumber,
                GearRatio = parsedGearRatio,
                ImageUrl = photoPath

            };
            await NavigationService.Close<IEnumerable<PelraRio.Domain.UserGear.UserGear>>(this, new[] { userReel });
        });

        /// <summary>
        /// Only if ShouldClose agrees, closes and returns ExistingGear, which is null unless the
        /// form was filled from a saved user reel.
        /// </summary>
        protected override async Task CloseAsync()
        {
            if (await ShouldClose())
            {
                await NavigationService.Close<IEnumerable<PelraRio.Domain.UserGear.UserGear>>(this, new[] { ExistingGear });
            }
        }
    }
}
