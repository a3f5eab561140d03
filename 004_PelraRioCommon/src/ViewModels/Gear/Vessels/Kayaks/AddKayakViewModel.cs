/*
 * Drives a form for adding or editing a user's kayak. The user picks a brand from a catalogue or
 * types one, then picks or types a model and a colour the same way, and fills in year, HIN,
 * paddles, PFD and notes. Property setters cascade: choosing a brand clears the model and reloads
 * the model list, choosing a model reloads the colour list, and a picked brand, model or colour
 * clears the typed one. Free-text values come back through interactions that the view answers by
 * calling the action's callback. The Prepare overloads seed the form, and SaveCommand builds a
 * UserVessel and closes with the list of new or edited gear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MoreLinq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Gear.Vessels.Kayaks
{
    /// <summary>
    /// Implements three MvvmCross parameter contracts, one per Prepare overload, and each returns
    /// the saved gear list as its navigation result.
    /// </summary>
    public class AddKayakViewModel : AddGearBaseViewModel<UserVessel>, IMvxViewModel<Brand, IEnumerable<UserGear>>,
                                     IMvxViewModel<GearFamily, IEnumerable<UserGear>>, IMvxViewModel<AddKayakItemViewModel, IEnumerable<UserGear>>
    {
        /// <summary>
        /// Holds the blank-named vessel from the current brand's list. A typed model is stored
        /// against this placeholder, because saving needs a non-null SelectedKayak.
        /// </summary>
        private Vessel _vesselForUserDefinedVessel;
        private readonly VesselDataService _vesselDataService;
        private readonly UserVesselDataService _userVesselDataService;
        private readonly BrandDataService _brandDataService;
        /// <summary>
        /// Supplies the colour variants (gear items) of a chosen kayak model.
        /// </summary>
        private readonly GearItemDataService _manufacturerColorDataService;
        /// <summary>
        /// Set only by the preselected-brand Prepare overload. Once set, the form counts as holding
        /// unsaved data even if nothing else was entered.
        /// </summary>
        private bool _brandPreSelected;

        /// <summary>
        /// Accepts exactly four digits that start with 19 or 20, which is 1900 through 2099.
        /// </summary>
        private const string _yearRegex = "^(19|20)\\d{2}$";

        public AddKayakViewModel(VesselDataService vesselDataService, UserVesselDataService userVesselDataService,
                                 BrandDataService brandDataService, GearItemDataService manufacturerColorDataService)
        {
            _vesselDataService = vesselDataService;
            _userVesselDataService = userVesselDataService;
            _brandDataService = brandDataService;
            _manufacturerColorDataService = manufacturerColorDataService;
        }

        public string Title => IsEditingExistingGear ? "Edit Kayak" : "Add Kayak";
        public override string NotesPlaceholderText => "Any custom modifications you'd like to include";
        /// <summary>
        /// A model must be set, and a brand must be either picked from the catalogue or typed.
        /// </summary>
        protected override bool RequiredFieldsArePopulated => SelectedKayak != null && (SelectedBrand != null || !string.IsNullOrWhiteSpace(SelectedManufacturerName));
        /// <summary>
        /// Returns true as soon as any field holds a value or a brand was preselected. Only a fully
        /// empty form defers to the base class's answer.
        /// </summary>
        protected override bool FormHasUnsavedData => SelectedKayak == null && SelectedBrand == null && string.IsNullOrWhiteSpace(SelectedManufacturerName) && !_brandPreSelected && SelectedManufacturerColor == null && string.IsNullOrWhiteSpace(SelectedManufacturerColorName) &&
                                                       !Year.HasValue && string.IsNullOrWhiteSpace(Hin) && string.IsNullOrWhiteSpace(Paddles) && string.IsNullOrWhiteSpace(PFD) && string.IsNullOrWhiteSpace(Notes) ? base.FormHasUnsavedData : true;
        /// <summary>
        /// Image priority is the chosen colour's image, then the saved record's vessel image, then
        /// the selected model's image.
        /// </summary>
        protected override string AnglrImageForGear => SelectedManufacturerColor?.ImageUrl ?? ExistingGear?.Vessel?.ImageUrl ?? SelectedKayak?.ImageUrl;

        protected override UserVessel ExistingGear { get; set; }

        /// <summary>
        /// Each interaction below is raised with a TextInputAction. The view shows a text prompt
        /// and invokes the action's callback with the entered text.
        /// </summary>
        private readonly MvxInteraction<TextInputAction> _requestYearInteraction = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestYearInteraction => _requestYearInteraction;

        private readonly MvxInteraction<TextInputAction> _requestPaddlesTextInteraction = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestPaddlesInteraction => _requestPaddlesTextInteraction;

        private readonly MvxInteraction<TextInputAction> _requestPFDTextInteraction = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestPFDTextInteraction => _requestPFDTextInteraction;

        private readonly MvxInteraction<TextInputAction> _requestUserDefinedVesselInteraction = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestUserDefinedVesselInteraction => _requestUserDefinedVesselInteraction;

        private readonly MvxInteraction<TextInputAction> _requestUserDefinedManufacturer = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturer => _requestUserDefinedManufacturer;

        private readonly MvxInteraction<TextInputAction> _requestHinInteraction = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestHinInteraction => _requestHinInteraction;

        private readonly MvxInteraction<TextInputAction> _requestUserDefinedManufacturerColor = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturerColor => _requestUserDefinedManufacturerColor;

        /// <summary>
        /// Used when the form opens for a specific brand. Assigning SelectedBrand runs its setter,
        /// so the model list loads straight away.
        /// </summary>
        public void Prepare(Brand preSelectedBrand)
        {
            SelectedBrand = preSelectedBrand;
            _brandPreSelected = true;
        }

        /// <summary>
        /// Prepares a fresh form by loading the brand catalogue.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            LoadBrands();
        }

        /// <summary>
        /// Fetches the saved record and hands it to the UserVessel overload. If the lookup fails,
        /// the form stays empty apart from the base preparation.
        /// </summary>
        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);
            if (recordId.HasValue)
            {
                var existingKayakResult = _userVesselDataService.Get(recordId.Value);
                if (existingKayakResult.Success)
                {
                    Prepare(existingKayakResult.Payload);
                }
            }
        }

        /// <summary>
        /// Restores a saved record into the form. The order matters because the setters clear
        /// related fields: SelectedBrand's setter nulls SelectedKayak, and SelectedKayak's setter
        /// nulls UserDefinedKayak. So the typed values and the colour are assigned after the
        /// selections they depend on.
        /// </summary>
        public void Prepare(UserVessel userVessel)
        {
            if(userVessel != null)
            {
                // Calls the base int overload directly, so this class's int overload does not
                // fetch the record a second time.
                base.Prepare(userVessel.Id);
                ExistingGear = userVessel;

                // A non-blank image URL on the record means the photo came from the user rather
                // than the catalogue.
                ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);

                SelectedBrand = ExistingGear.Vessel?.Brand;
                // No catalogue brand on the vessel means the brand was typed, so the stored custom
                // brand is restored instead.
                if(SelectedBrand == null)
                {
                    UserDefinedBrand = ExistingGear.CustomBrand;
                }

                SelectedKayak = ExistingGear.Vessel;
                // A blank vessel name marks the placeholder vessel used for typed models, so the
                // stored custom model is shown.
                if(string.IsNullOrWhiteSpace(SelectedKayak.Name))
                {
                    UserDefinedKayak = ExistingGear.CustomModel;
                }

                // A blank custom colour means a catalogue colour was chosen. Otherwise the typed
                // colour text is restored.
                if(string.IsNullOrWhiteSpace(ExistingGear.CustomColor))
                {
                    SelectedManufacturerColor = ExistingGear.GearItem;
                }
                else
                {
                    UserDefinedManufacturerColor = ExistingGear.CustomColor;
                }

                Year = ExistingGear.ModelYear;
                Hin = ExistingGear.Hin;
                Paddles = ExistingGear.CustomPaddles;
                PFD = ExistingGear.CustomPfd;
                Notes = ExistingGear.Mods;
                // Refreshes the computed availability flags after all fields have been restored.
                ResetFieldAvailability();
            }
        }

        /// <summary>
        /// Brand is set before the model because the brand setter resets SelectedKayak to null.
        /// </summary>
        public void Prepare(GearFamily vessel)
        {
            if(vessel == null) return;
            SelectedBrand = vessel.Brand;
            SelectedKayak = vessel;
        }

        /// <summary>
        /// Loads every vessel brand, sorted by name with culture-aware comparison, into the picker.
        /// A failed call leaves the list unchanged.
        /// </summary>
        private void LoadBrands()
        {
            var serviceResult = _brandDataService.GetAllForGearType(JalvoTro.Shared.Enums.GearType.Vessel);
            if (serviceResult.Success)
            {
                var brands = serviceResult.Payload;
                Array.Sort(brands, (a, b) => string.Compare(a.Name, b.Name));
                Manufacturers.ReplaceWith(brands);
            }
        }

        /// <summary>
        /// Rebuilds the model list for the current brand. Named vessels go into the picker, and the
        /// blank-named one is kept aside as the typed-model placeholder.
        /// </summary>
        private void LoadKayaks()
        {
            // When editing, the selection is kept so a restored model survives the reload.
            if(!IsEditingExistingGear)
            {
                SelectedKayak = null;
            }

            // With no brand of either kind there is nothing to list.
            if (SelectedBrand == null && string.IsNullOrWhiteSpace(UserDefinedBrand))
            {
                Vessels.Clear();
                return;
            }

            // Runs even when only a typed brand exists, in which case SelectedBrand is null.
            var serviceResult = _vesselDataService.GetVesselsForBrand(SelectedBrand);
            if (serviceResult.Success)
            {
                var vessels = serviceResult.Payload;
                var vesselArray = vessels.Where(v => !string.IsNullOrEmpty(v.Name)).ToArray();
                Array.Sort(vesselArray, (a, b) => string.Compare(a.Name, b.Name));
                Vessels = new MvxObservableCollection<Vessel>(vesselArray);

                var otherVesselResult = vessels.FirstOrDefault(l => string.IsNullOrWhiteSpace(l.Name));
                // If the current model was the old brand's placeholder, it moves to the new
                // brand's placeholder. For example, an edited record with a typed model keeps a
                // placeholder when its brand is reapplied. Outside editing, SelectedKayak was
                // already nulled above, so this branch does not apply.
                if (SelectedKayak != null && SelectedKayak.Id == _vesselForUserDefinedVessel?.Id)
                {
                    SelectedKayak = otherVesselResult;
                }
                _vesselForUserDefinedVessel = otherVesselResult;
            }
            else
            {
                LoggingService.LogServiceResult(serviceResult);
            }
        }

        /// <summary>
        /// Rebuilds the colour list for the selected model. Colours are only offered for a
        /// catalogue brand and model, so a typed brand always yields an empty list.
        /// </summary>
        private void LoadManufacturerColorsForManufacturer()
        {
            // When editing, the restored colour is kept while the list reloads.
            if (!IsEditingExistingGear)
            {
                SelectedManufacturerColor = null;
            }

            if (SelectedBrand == null || SelectedKayak == null)
            {
                ManufacturerColors.Clear();
            }
            else
            {
                var serviceResult = _manufacturerColorDataService.GetAllForGearFamily(SelectedKayak);
                if (serviceResult.Success)
                {
                    // Soft-deleted colours, those with a Deleted value, are left out. The rest are
                    // sorted by colour name.
                    var manufacturerColorArray = serviceResult.Payload.Where(mc => mc.Deleted == null).SafeToArray();
                    Array.Sort(manufacturerColorArray, (a, b) => string.Compare(a.ColorName, b.ColorName));
                    ManufacturerColors = new MvxObservableCollection<GearItem>(manufacturerColorArray);
                }
                else
                {
                    LoggingService.LogServiceResult(serviceResult);
                    return;
                }
            }
        }

        /// <summary>
        /// CanSelectVessel and CanSelectManufacturerColor are computed without setters, so the view
        /// learns of changes only through these explicit notifications.
        /// </summary>
        private void ResetFieldAvailability()
        {
            RaisePropertyChanged(nameof(CanSelectVessel));
            RaisePropertyChanged(nameof(CanSelectManufacturerColor));
        }

        #region View Properties
        /// <summary>
        /// The model picker opens once a brand is chosen or typed.
        /// </summary>
        public bool CanSelectVessel => SelectedBrand != null || !string.IsNullOrWhiteSpace(UserDefinedBrand);

        /// <summary>
        /// The colour picker opens once the model picker is open and a model is chosen or typed.
        /// </summary>
        public bool CanSelectManufacturerColor => CanSelectVessel && (SelectedKayak != null || !string.IsNullOrWhiteSpace(UserDefinedKayak));

        private MvxObservableCollection<Brand> _manufacturers = new MvxObservableCollection<Brand>();
        public MvxObservableCollection<Brand> Manufacturers
        {
            get => _manufacturers;
            set => SetProperty(ref _manufacturers, value);
        }

        /// <summary>
        /// Backing field for a brand the user typed instead of picking from the catalogue.
        /// </summary>
        private string _userDefinedBrand;
        public string UserDefinedBrand
        {
            get => _userDefinedBrand;
            // A non-blank typed brand clears the catalogue brand, which in turn clears the model,
            // and then reloads models. Null or blank text leaves SelectedBrand alone, which stops
            // the two setters from calling each other forever. The display name is assigned last,
            // so it ends up as the typed text.
            set
            {
                SetProperty(ref _userDefinedBrand, value);
                if (!string.IsNullOrWhiteSpace(_userDefinedBrand))
                {
                    SelectedBrand = null;
                    LoadKayaks();
                }
                SelectedManufacturerName = _userDefinedBrand;
            }
        }

        /// <summary>
        /// The brand name the view shows, whether it was picked or typed.
        /// </summary>
        private string _selectedManufacturerName;
        public string SelectedManufacturerName
        {
            get => _selectedManufacturerName;
            set => SetProperty(ref _selectedManufacturerName, value);
        }

        private Brand _selectedBrand;
        public Brand SelectedBrand
        {
            get => _selectedBrand;
            // A non-null brand clears the typed brand, whose setter blanks the display name. The
            // name is then reassigned from the brand afterwards, so it holds the catalogue name.
            // Clearing the model also empties the colour list through SelectedKayak's setter.
            set
            {
                SetProperty(ref _selectedBrand, value);
                if(_selectedBrand != null)
                {
                    UserDefinedBrand = null;
                }
                SelectedManufacturerName = _selectedBrand?.Name;
                SelectedKayak = null;
                ResetFieldAvailability();
                LoadKayaks();
            }
        }

        private string _userDefinedKayak;
        public string UserDefinedKayak
        {
            get => _userDefinedKayak;
            // Mirrors the typed model into the shown model name. This setter does not clear
            // SelectedKayak, so the placeholder vessel can stay selected beside the typed text.
            set
            {
                SetProperty(ref _userDefinedKayak, value);
                SelectedKayakName = _userDefinedKayak;
            }
        }

        private MvxObservableCollection<Vessel> _vessels = new MvxObservableCollection<Vessel>();
        public MvxObservableCollection<Vessel> Vessels
        {
            get => _vessels;
            set => SetProperty(ref _vessels, value);
        }

        /// <summary>
        /// The model name the view shows, whether it was picked or typed.
        /// </summary>
        private string _selectedKayakName;
        public string SelectedKayakName
        {
            get => _selectedKayakName;
            set => SetProperty(ref _selectedKayakName, value);
        }

        private GearFamily _selectedKayak;
        public GearFamily SelectedKayak
        {
            get => _selectedKayak;
            // Every change reloads the image and the colour list. A non-null model clears any
            // typed model, so code that wants both set must assign the typed text afterwards or
            // write the backing field directly.
            set
            {
                SetProperty(ref _selectedKayak, value);
                LoadAnglrImage(_selectedKayak?.ImageUrl);
                if(_selectedKayak != null)
                {
                    UserDefinedKayak = null;
                }
                SelectedKayakName = _selectedKayak?.Name;
                LoadManufacturerColorsForManufacturer();
                ResetFieldAvailability();
            }
        }

        /// <summary>
        /// Backing field for a colour the user typed instead of picking from the catalogue.
        /// </summary>
        private string _userDefinedManufacturerColor;
        public string UserDefinedManufacturerColor
        {
            get => _userDefinedManufacturerColor;
            // Mirrors the typed colour into the shown colour name without clearing a picked
            // colour.
            set
            {
                SetProperty(ref _userDefinedManufacturerColor, value);
                SelectedManufacturerColorName = _userDefinedManufacturerColor;
            }
        }

        /// <summary>
        /// The colour name the view shows, whether it was picked or typed.
        /// </summary>
        private string _selectedManufacturerColorName;
        public string SelectedManufacturerColorName
        {
            get => _selectedManufacturerColorName;
            set => SetProperty(ref _selectedManufacturerColorName, value);
        }

        private GearItem _selectedManufacturerColor;
        public GearItem SelectedManufacturerColor
        {
            get => _selectedManufacturerColor;
            set
            {
                SetProperty(ref _selectedManufacturerColor, value);
                if (_selectedManufacturerColor != null)
                {
                    // A picked colour replaces any typed colour.
                    UserDefinedManufacturerColor = null;
                }
                SelectedManufacturerColorName = _selectedManufacturerColor?.ColorName;
                // Falls back to the model's image when the colour has none. If neither has an
                // image, the current image is left as it is.
                if (!string.IsNullOrWhiteSpace(_selectedManufacturerColor?.ImageUrl))
                {
                    LoadAnglrImage(_selectedManufacturerColor.ImageUrl);
                }
                else if (!string.IsNullOrWhiteSpace(SelectedKayak?.ImageUrl))
                {
                    LoadAnglrImage(SelectedKayak.ImageUrl);
                }
            }
        }

        private MvxObservableCollection<GearItem> _manufacturerColors = new MvxObservableCollection<GearItem>();
        public MvxObservableCollection<GearItem> ManufacturerColors
        {
            get => _manufacturerColors;
            set => SetProperty(ref _manufacturerColors, value);
        }

        /// <summary>
        /// Null until a year passes validation in SelectYearCommand.
        /// </summary>
        private int? _year;
        public int? Year
        {
            get => _year;
            set => SetProperty(ref _year, value);
        }

        private string _hin;
        public string Hin
        {
            get => _hin;
            set => SetProperty(ref _hin, value);
        }

        private string _paddles;
        public string Paddles
        {
            get => _paddles;
            set => SetProperty(ref _paddles, value);
        }

        private string _pfd;
        public string PFD
        {
            get => _pfd;
            set => SetProperty(ref _pfd, value);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of a command property builds a new command instance. This one prompts for a
        /// brand name.
        /// </summary>
        public IMvxCommand InputUserDefinedManufacturerCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction(title: "Brand",
                                             message: "Enter the Brand",
                                             placeholder: string.Empty, inputType: TextInputType.Text, 
                                             confirmButtonText: "Save")
                                             {
                                                Callback = (string text) =>
                                                {
                                                    // Non-blank text clears the catalogue brand and
                                                    // reloads models, and the model is then cleared as
                                                    // well.
                                                    UserDefinedBrand = text;
                                                    SelectedKayak = null;
                                                    ResetFieldAvailability();
                                                }
                                             };
            _requestUserDefinedManufacturer.Raise(action);

        });

        /// <summary>
        /// Prompts for a model name that is not in the catalogue.
        /// </summary>
        public IMvxCommand InputUserDefinedVesselCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction(title: "Model", 
                                             message: $"Enter the Model",
                                             placeholder: string.Empty, inputType: TextInputType.Text,
                                             confirmButtonText: "Save") 
                                             {
                                                 Callback = (string text) =>
                                                 {
                                                     UserDefinedKayak = text;
                                                     ResetFieldAvailability();
                                                     // Writes the backing field instead of the property,
                                                     // because the setter would null the typed model just
                                                     // stored and reload colours. It also raises no
                                                     // change notice for SelectedKayak, while SaveCommand
                                                     // still sees the placeholder as the selected model.
                                                     _selectedKayak = _vesselForUserDefinedVessel;
                                                     LoadAnglrImage(_selectedKayak?.ImageUrl).Ignore();
                                                }
                                              };
            _requestUserDefinedVesselInteraction.Raise(action);
        });

        /// <summary>
        /// Prompts for a number and validates it in two steps. For example, "abc" fails parsing and
        /// reports an invalid year, "2150" parses but fails the pattern, and "1987" is accepted.
        /// </summary>
        public MvxCommand SelectYearCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction(title: "Year", 
                                             message: "Enter the manufacture year of your kayak", 
                                             placeholder: string.Empty, inputType: TextInputType.Integer,
                                             confirmButtonText: "Save")
                                             {
                                                 Callback = (string text) =>
                                                 {
                                                     if(int.TryParse(text, out var year))
                                                     {
                                                         // The pattern also rejects text that int.TryParse
                                                         // accepts, such as a leading sign or surrounding
                                                         // spaces.
                                                         if (Regex.IsMatch(text, _yearRegex))
                                                         {
                                                             Year = year;
                                                         }
                                                         else
                                                         {
                                                             InvokeShowMessage("Error", "Year must be between 1900 and 2099");
                                                         }
                                                     }
                                                     else
                                                     {
                                                         InvokeShowMessage("Error", $"{text} is not a valid year");
                                                     }
                                                 }
                                             };
            _requestYearInteraction.Raise(action);
        });

        /// <summary>
        /// The prompt asks the view to capitalise entry. The text is stored exactly as returned,
        /// with no validation.
        /// </summary>
        public MvxCommand SelectHinCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction(title: "HIN", 
                                             message: "Enter the HIN of your kayak", 
                                             placeholder: string.Empty, inputType: TextInputType.Text,
                                             textFormat: TextFormat.AllCaps,
                                             confirmButtonText: "Save")
                                             {
                                                 Callback = (string text) =>
                                                 {
                                                     Hin = text;
                                                 }
                                             };
            _requestHinInteraction.Raise(action);
        });

        public MvxCommand PaddlesSelectedCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction(title: "Paddles", 
                                             message: "Enter your paddles",
                                             placeholder: string.Empty, inputType: TextInputType.Text,
                                             confirmButtonText: "Save")
                                             {
                                                Callback = (string text) =>
                                                {
                                                    Paddles = text;
                                                }
                                             };
            _requestPaddlesTextInteraction.Raise(action);
        });

        public MvxCommand PFDSelectedCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction(title: "PFD", 
                                             message: "Enter your PFD",
                                             placeholder: string.Empty, inputType: TextInputType.Text,
                                             confirmButtonText: "Save")
                                             {
                                                  Callback = (string text) =>
                                                {
                                                    PFD = text;
                                                }
                                             };
            _requestPFDTextInteraction.Raise(action);
        });

        /// <summary>
        /// Prompts for a colour name that is not in the catalogue.
        /// </summary>
        public IMvxCommand InputUserDefinedManufacturerColorCommand => new MvxCommand(() =>
        {
            var action = new TextInputAction(title: "Brand Color", 
                                             message: "Enter the Brand Color",
                                             placeholder: string.Empty, inputType: TextInputType.Text,
                                             confirmButtonText: "Save")
                                             {
                                                Callback = (string text) =>
                                                {
                                                    // The picked colour is cleared first because its
                                                    // setter blanks the shown name. The typed text,
                                                    // assigned second, then becomes the shown name.
                                                    SelectedManufacturerColor = null;
                                                    UserDefinedManufacturerColor = text;
                                                    ResetFieldAvailability();
                                                }
                                             };
            _requestUserDefinedManufacturerColor.Raise(action);
        });

        /// <summary>
        /// Clearing the brand also clears the model and reloads the model list through
        /// SelectedBrand's setter.
        /// </summary>
        public IMvxCommand ClearManufacturerCommand => new MvxCommand(() =>
        {
            SelectedBrand = null;
            UserDefinedBrand = null;
            ResetFieldAvailability();
        });

        /// <summary>
        /// Clears both the picked model and any typed model.
        /// </summary>
        public IMvxCommand ClearLureCommand => new MvxCommand(() =>
        {
            SelectedKayak = null;
            UserDefinedKayak = null;
            ResetFieldAvailability();
        });

        /// <summary>
        /// Clears both the picked colour and any typed colour.
        /// </summary>
        public IMvxCommand ClearManufacturerColorCommand => new MvxCommand(() =>
        {
            SelectedManufacturerColor = null;
            UserDefinedManufacturerColor = null;
            ResetFieldAvailability();
        });


        /// <summary>
        /// Checks the required fields, builds a UserVessel from the form, and on success adds the
        /// saved record to the result list and closes with it. On failure the service's message is
        /// shown and the form stays open.
        /// </summary>
        public IMvxAsyncCommand SaveCommand => new MvxAsyncCommand(async () =>
        {
            if(!RequiredFieldsArePopulated)
            {
                InvokeShowMessage("Error", "Please enter all required information");
                return;
            }

            if(SelectedKayak == null)
            {
                InvokeShowMessage("Error", "You must select or enter a Rod Model");
                return;
            }

            // A typed model is saved against the placeholder vessel as GearFamily, with its text
            // in CustomModel. The custom fields are null whenever the matching catalogue value was
            // picked, because the setters clear them.
            var saveResult = _userVesselDataService.SaveUserVessel(new UserVessel
                                                                    {
                                                                        Id = ExistingGearId,
                                                                        CustomBrand = UserDefinedBrand,
                                                                        CustomModel = UserDefinedKayak,
                                                                        CustomColor = UserDefinedManufacturerColor,
                                                                        ModelYear = Year,
                                                                        Hin = Hin,
                                                                        CustomPaddles = Paddles,
                                                                        CustomPfd = PFD,
                                                                        GearFamily = SelectedKayak,
                                                                        GearItem = SelectedManufacturerColor,
                                                                        ImageUrl = SavePhoto(),
                                                                        Mods = NotesToSave()
                                                                    });
            if(saveResult.Success)
            {
                _newOrEditedUserGear.Add(saveResult.Payload);
                await NavigationService.Close(this, _newOrEditedUserGear);
            }
            else
            {
                InvokeShowMessage("Error", saveResult.FailureMessage);
            }
        });

        /// <summary>
        /// Closes only if the base check allows it, returning whatever gear has been saved so far.
        /// </summary>
        protected override async Task CloseAsync()
        {
            if(await ShouldClose())
            {
                await NavigationService.Close(this, _newOrEditedUserGear);
            }
        }
        #endregion

        /// <summary>
        /// Stores the vessel list carried by the navigation parameter. A null parameter is ignored.
        /// </summary>
        public void Prepare(AddKayakItemViewModel parameter)
        {
            if(parameter == null) return;
            userVessels = parameter.UserVessels;
        }

        UserVessel[] userVessels;
    }
}
