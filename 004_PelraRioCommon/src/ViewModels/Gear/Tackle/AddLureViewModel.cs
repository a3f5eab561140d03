/*
 * A view model for the add or edit lure form, where the user narrows a lure down through linked
 * pickers: category, then brand, then lure, then maker colour. Each of the last three can be
 * picked from a catalogue list or typed in by the user. Setting a level's property clears the
 * levels below it and reloads their lists from the data services, so one assignment can set off a
 * chain of setters; the CanSelect flags are re-raised along the way to enable or disable the
 * pickers. Initialize fills the fixed lists, and Prepare(int?) or Prepare(GearFamily) fills the
 * form from a saved record or a catalogue entry. SaveRecord builds a UserLure from the current
 * selections and typed values.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Gear.Tackle
{
	public class AddLureViewModel : AddTackleBaseViewModel<UserLure>, IMvxViewModel<GearFamily, IEnumerable<UserGear>>
	{
		/// <summary>
		/// Each interaction is raised by the matching command below with a TextInputAction; the
		/// view shows the prompt and calls the action's Callback with the entered text.
		/// </summary>
		private readonly MvxInteraction<TextInputAction> _requestSizeTextInteraction = new MvxInteraction<TextInputAction>();
		public IMvxInteraction<TextInputAction> RequestSizeTextInteraction => _requestSizeTextInteraction;

		private readonly MvxInteraction<TextInputAction> _requestUserDefinedLureInteraction = new MvxInteraction<TextInputAction>();
		public IMvxInteraction<TextInputAction> RequestUserDefinedLureInteraction => _requestUserDefinedLureInteraction;

		private readonly MvxInteraction<TextInputAction> _requestUserDefinedBrand = new MvxInteraction<TextInputAction>();
		public IMvxInteraction<TextInputAction> RequestUserDefinedBrand => _requestUserDefinedBrand;

		private readonly MvxInteraction<TextInputAction> _requestUserDefinedManufacturerColor = new MvxInteraction<TextInputAction>();
		public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturerColor => _requestUserDefinedManufacturerColor;

		private readonly ColorDataService _colorDataService = Mvx.IoCProvider.Resolve<ColorDataService>();
		private readonly BrandDataService _BrandDataService = Mvx.IoCProvider.Resolve<BrandDataService>();
		private readonly LureDataService _lureDataService = Mvx.IoCProvider.Resolve<LureDataService>();
		private readonly LureCategoryDataService _lureCategoryDataService = Mvx.IoCProvider.Resolve<LureCategoryDataService>();
		private readonly UserLureDataService _userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService>();
		private readonly GearItemDataService _manufacturerColorDataService = Mvx.IoCProvider.Resolve<GearItemDataService>();

		/// <summary>
		/// The lure in the current category and brand list whose Name is blank; LoadLures sets it.
		/// It stands in as the GearFamily for a lure name the user typed.
		/// </summary>
		private Lure _lureForUserDefinedLure;

		private string _selectedUnitOfMeasurementName;

		private MvxObservableCollection<string> _unitsOfMeasurement = new MvxObservableCollection<string>();

		public MvxObservableCollection<string> UnitsOfMeasurement
		{
			get => _unitsOfMeasurement;
			set => SetProperty(ref _unitsOfMeasurement, value);
		}

		public string SelectedUnitOfMeasurementName
		{
			get => _selectedUnitOfMeasurementName;
			set => SetProperty(ref _selectedUnitOfMeasurementName, value);
		}

		private string _selectedCategoryName;

		private GearCategory _selectedCategory;

		private MvxObservableCollection<GearCategory> _categories = new MvxObservableCollection<GearCategory>();

		/// <summary>
		/// Each flag requires the one before it, so the pickers unlock in order: brand after
		/// category, lure after a picked or typed brand, colour after a picked or typed lure.
		/// </summary>
		public bool CanSelectBrand => SelectedCategory != null;

		public bool CanSelectLure => CanSelectBrand && (SelectedBrand != null || !string.IsNullOrWhiteSpace(UserDefinedBrand));

		public bool CanSelectColorName => CanSelectLure && (SelectedLure != null || !string.IsNullOrWhiteSpace(UserDefinedLure));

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
				// Setting this starts a cascade: nulling SelectedBrand runs LoadLures, which can
				// null SelectedLure and so reload colours, and LoadBrandsForCategory then refills
				// Brands for the new category.
				SetProperty(ref _selectedCategory, value);
				SelectedCategoryName = _selectedCategory?.Name;

				SelectedBrand = null;
				SelectedColorItem = null;
				SelectedLure = null;

				ResetFieldAvailability();
				LoadBrandsForCategory();
			}
		}

		private string _userDefinedBrand;
		public string UserDefinedBrand
		{
			get => _userDefinedBrand;
			set
			{
				SetProperty(ref _userDefinedBrand, value);
				// A blank value does not clear SelectedBrand. Only a real typed name replaces the
				// picked brand and reloads lures.
				if (!string.IsNullOrWhiteSpace(_userDefinedBrand))
				{
					SelectedBrand = null;
					LoadLures();
				}

				// Assigned last, because clearing SelectedBrand above sets SelectedBrandName to
				// null; SelectedBrandName ends up holding the typed text, or null when the text is
				// cleared.
				SelectedBrandName = _userDefinedBrand;
			}
		}

		private string _selectedBrandName;
		private Brand _selectedBrand;
		private MvxObservableCollection<Brand> _brands = new MvxObservableCollection<Brand>();

		public MvxObservableCollection<Brand> Brands
		{
			get => _brands;
			set => SetProperty(ref _brands, value);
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
				// Clearing UserDefinedBrand here only writes a null name, because that setter
				// skips its reload for blank values; the brand's own name is then written over it.
				if (_selectedBrand != null)
				{
					UserDefinedBrand = null;
				}

				SelectedBrandName = _selectedBrand?.Name;

				ResetFieldAvailability();

				LoadLures();
			}
		}

		private string _userDefinedLure;
		public string UserDefinedLure
		{
			get => _userDefinedLure;
			set
			{
				SetProperty(ref _userDefinedLure, value);
				// SelectedLureName doubles as the display name for a typed lure, and SaveRecord
				// checks it.
				SelectedLureName = _userDefinedLure;
			}
		}

		private string _selectedLureName;

		private GearFamily _selectedLure;

		private MvxObservableCollection<Lure> _lures = new MvxObservableCollection<Lure>();

		public MvxObservableCollection<Lure> Lures
		{
			get => _lures;
			set => SetProperty(ref _lures, value);
		}

		public string SelectedLureName
		{
			get => _selectedLureName;
			set => SetProperty(ref _selectedLureName, value);
		}

		public GearFamily SelectedLure
		{
			get => _selectedLure;
			set
			{
				SetProperty(ref _selectedLure, value);
				
				// The catalogue lure's image is shown straight away; a colour picked later can
				// swap in its own image.
				LoadAnglrImage(SelectedLure?.ImageUrl);

				if (_selectedLure != null)
				{
					UserDefinedLure = null;
				}

				// Written after UserDefinedLure is cleared, because that setter sets
				// SelectedLureName to null.
				SelectedLureName = _selectedLure?.Name;
				ResetFieldAvailability();
				LoadManufacturerColorsForManufacturer();
			}
		}

		private string _userDefinedColorName;
		public string UserDefinedColorName
		{
			get => _userDefinedColorName;
			set
			{
				SetProperty(ref _userDefinedColorName, value);
				// SelectedColorName mirrors the typed colour, as SelectedBrandName and
				// SelectedLureName do for their levels.
				SelectedColorName = _userDefinedColorName;
			}
		}

		private string _selectedColorName;
		private GearItem _selectedColorItem;
		private MvxObservableCollection<GearItem> _manufacturerColors = new MvxObservableCollection<GearItem>();

		public string SelectedColorName
		{
			get => _selectedColorName;
			set => SetProperty(ref _selectedColorName, value);
		}

		public GearItem SelectedColorItem
		{
			get => _selectedColorItem;
			set
			{
				SetProperty(ref _selectedColorItem, value);
				if (_selectedColorItem != null)
				{
					// A picked colour replaces any typed colour.
					UserDefinedColorName = null;
				}

				SelectedColorName = _selectedColorItem?.ColorName;
				// A picked maker colour also sets both colour pickers; clearing it sets them to
				// null as well.
				PrimaryColor = _selectedColorItem?.PrimaryColor;
				SecondaryColor = _selectedColorItem?.SecondaryColor;

				// Falls back to the lure's image when the colour has no image of its own or when
				// the colour is cleared.
				if (!string.IsNullOrWhiteSpace(_selectedColorItem?.ImageUrl))
				{
					LoadAnglrImage(_selectedColorItem.ImageUrl);
				}
				else
				{
					LoadAnglrImage(SelectedLure?.ImageUrl);
				}
			}
		}

		public MvxObservableCollection<GearItem> ManufacturerColors
		{
			get => _manufacturerColors;
			set => SetProperty(ref _manufacturerColors, value);
		}

		private MvxObservableCollection<Color> _colors = new MvxObservableCollection<Color>();

		public MvxObservableCollection<Color> Colors
		{
			get => _colors;
			set => SetProperty(ref _colors, value);
		}

		private string _primaryColorName;

		private Color _primaryColor;

		public string PrimaryColorName
		{
			get => _primaryColorName;
			set => SetProperty(ref _primaryColorName, value);
		}

		public Color PrimaryColor
		{
			get => _primaryColor;
			set
			{
				SetProperty(ref _primaryColor, value);
				PrimaryColorName = _primaryColor?.Name;
			}
		}

		private string _secondaryColorName;
		
		public string SecondaryColorName
		{
			get => _secondaryColorName;
			set => SetProperty(ref _secondaryColorName, value);
		}

		private Color _secondaryColor;

		public Color SecondaryColor
		{
			get => _secondaryColor;
			set
			{
				SetProperty(ref _secondaryColor, value);
				SecondaryColorName = _secondaryColor?.Name;
			}
		}

		private string _size;

		public string Size
		{
			get => _size;
			set => SetProperty(ref _size, value);
		}

		/// <summary>
		/// Example: with a saved record being edited this reads "Edit Lure", otherwise "Add Lure".
		/// </summary>
		public string Title => IsEditingExistingGear ? "Edit Lure" : "Add Lure";

		/// <summary>
		/// Each command property builds a new MvxCommand every time it is read.
		/// </summary>
		public IMvxCommand ClearCategoryCommand => new MvxCommand(() =>
		{
			// The category setter already clears brand, lure and colour beneath it.
			SelectedCategory = null;
			ResetFieldAvailability();
		});

		public IMvxCommand ClearLureCommand => new MvxCommand(() =>
		{
			SelectedLure = null;
			UserDefinedLure = null;
			ResetFieldAvailability();
		});

		public IMvxCommand ClearBrandCommand => new MvxCommand(() =>
		{
			SelectedBrand = null;
			UserDefinedBrand = null;
			ResetFieldAvailability();
		});

		public IMvxCommand ClearColorItemCommand => new MvxCommand(() =>
		{
			SelectedColorItem = null;
			UserDefinedColorName = null;
			ResetFieldAvailability();
		});

		public IMvxCommand ClearPrimaryColorCommand => new MvxCommand(() =>
		{
			PrimaryColor = null;
		});

		public IMvxCommand ClearSecondaryColorCommand => new MvxCommand(() =>
		{
			SecondaryColor = null;
		});

		public IMvxCommand ClearUnitCommand => new MvxCommand(() =>
		{
			SelectedUnitOfMeasurementName = null;
		});

		public IMvxCommand SizeSelectedCommand => new MvxCommand(() =>
		{
			var action = new TextInputAction(
				"Lure Size",
				"Enter the size of your Lure",
				string.Empty,
				TextInputType.Decimal,
				null,
				TextFormat.Normal,
				"Save")
			{ Callback = (text) => Size = text };

			_requestSizeTextInteraction.Raise(action);
		});

		public IMvxCommand InputUserDefinedBrandCommand => new MvxCommand(() =>
		{
			var action = new TextInputAction(
				"Brand",
				"Enter the Brand",
				string.Empty,
				TextInputType.Text,
				null,
				TextFormat.Normal,
				"Save")
			{
				Callback = (text) =>
				{
					UserDefinedBrand = text;
					ResetFieldAvailability();
				}
			};

			_requestUserDefinedBrand.Raise(action);
		});

		public IMvxCommand InputUserDefinedLureCommand => new MvxCommand(() =>
		{
			var action = new TextInputAction(
				"Name",
				"Enter the Lure name",
				string.Empty,
				TextInputType.Text,
				null,
				TextFormat.Normal,
				"Save")
			{ 
				Callback = (text) =>
				{
					// The typed name goes in first; assigning the backing field below skips the
					// SelectedLure setter, so UserDefinedLure is not cleared, the catalogue image
					// is not reloaded and the colour list is not refetched.
					UserDefinedLure = text;
					ResetFieldAvailability();
					// Points SelectedLure at the blank-named catalogue lure so that SaveRecord's
					// non-null check passes and the record has a GearFamily; this is null if the
					// last lure list had no blank-named entry.
					_selectedLure = _lureForUserDefinedLure;
					// A typed lure has no maker colours, so the list and any picked colour are
					// cleared.
					ManufacturerColors.Clear();
					SelectedColorItem = null;
				}
			};

			_requestUserDefinedLureInteraction.Raise(action);
		});

		public IMvxCommand InputUserDefinedManufacturerColorCommand => new MvxCommand(() =>
		{
			var action = new TextInputAction(
				"Brand Color",
				"Enter the Brand Color",
				string.Empty,
				TextInputType.Text,
				null,
				TextFormat.Normal,
				"Save")
			{
				Callback = (text) =>
				{
					// Cleared first, so the typed colour is not wiped by the SelectedColorItem
					// setter.
					SelectedColorItem = null;
					UserDefinedColorName = text;
					ResetFieldAvailability();
				}
			};

			_requestUserDefinedManufacturerColor.Raise(action);
		});
		
		protected override UserLure ExistingGear { get; set; }

		public override void Prepare(int? recordId)
		{
			base.Prepare(recordId);

			// Only a record id loads a saved lure; without one the form starts empty.
			if(recordId is int id)
			{
				var existingResult = _userLureDataService.Get(id);

				if (existingResult.Success)
				{
					ExistingGear = existingResult.Payload;
					ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);

					// Order matters: the category setter clears brand and lure, so brand and lure
					// must be set after it.
					SelectedCategory = ExistingGear.Lure.GearCategory;
					SelectedBrand = ExistingGear.Lure?.Brand;

					// A null brand means the record was saved with a typed brand, so the typed
					// text is restored.
					if (SelectedBrand == null)
					{
						UserDefinedBrand = ExistingGear.CustomBrand;
					}

					SelectedLure = ExistingGear.Lure;
					// A blank name marks the blank-named catalogue lure used for typed lure names.
					if (string.IsNullOrWhiteSpace(SelectedLure.Name))
					{
						UserDefinedLure = ExistingGear.CustomLure;
					}

					Notes = ExistingGear.Notes;
					Size = ExistingGear.Size;
					SelectedUnitOfMeasurementName = ExistingGear.SizeUnit;

					UserDefinedLure = ExistingGear.CustomLure;
					// Shows the catalogue name, or the typed name when the catalogue name is null or blank.
					SelectedLureName = string.IsNullOrWhiteSpace(SelectedLure.Name) ? ExistingGear.CustomLure : SelectedLure.Name;

					// A saved typed colour name takes priority over the saved maker colour.
					if (string.IsNullOrWhiteSpace(ExistingGear.CustomColorName))
					{
						SelectedColorItem = ExistingGear.GearItem;
					}
					else
					{
						UserDefinedColorName = ExistingGear.CustomColorName;
					}

					PrimaryColor = ExistingGear.PrimaryColor;
					SecondaryColor = ExistingGear.SecondaryColor;
				}

				// Runs even when loading fails, so the flags match whatever state the form ends up
				// in.
				ResetFieldAvailability();
			}
		}

		/// <summary>
		/// Opens the form with a catalogue lure already chosen, setting its category, brand and
		/// lure in cascade order; a null parameter leaves the form empty.
		/// </summary>
		public void Prepare(GearFamily parameter)
		{
			if (parameter == null)
			{
				return;
			}

			SelectedCategory = parameter.GearCategory;
			SelectedBrand = parameter.Brand;
			SelectedLure = parameter;

			ShowSaveAndCopy = false;
			ResetFieldAvailability();
		}

		/// <summary>
		/// SelectedBrandName also holds a typed brand, so either a picked or a typed brand meets
		/// the rule.
		/// </summary>
		protected override bool RequiredFieldsArePopulated => SelectedCategory != null && (SelectedBrand != null || !string.IsNullOrWhiteSpace(SelectedBrandName));

		protected override bool FormHasUnsavedData => SelectedCategory != null
			|| SelectedBrand != null
			|| SelectedColorItem != null
			|| PrimaryColor != null
			|| SecondaryColor != null
			|| !string.IsNullOrWhiteSpace(Size)
			|| !string.IsNullOrWhiteSpace(SelectedUnitOfMeasurementName)
			|| base.FormHasUnsavedData;

		/// <summary>
		/// Example: a picked colour with an image wins; otherwise the saved lure's image, then the
		/// current lure's image.
		/// </summary>
		protected override string AnglrImageForGear => SelectedColorItem?.ImageUrl ?? ExistingGear?.Lure?.ImageUrl ?? SelectedLure?.ImageUrl;

		public override async Task Initialize()
		{
			await base.Initialize();

			// Units are appended rather than replaced, so each further call would add duplicate
			// entries.
			LoadUnitsOfMeasurement();
			LoadCategories();
			LoadColors();
		}

		public AddLureViewModel() : base()
		{
		}

		/// <summary>
		/// The CanSelect properties are computed, so the view only updates the pickers when these
		/// notifications are raised.
		/// </summary>
		private void ResetFieldAvailability()
		{
			RaisePropertyChanged(() => CanSelectBrand);
			RaisePropertyChanged(() => CanSelectLure);
			RaisePropertyChanged(() => CanSelectColorName);
		}

		private void LoadUnitsOfMeasurement()
		{
			// One description string per TackleUnitOfMeasurement value, in the enum's declared
			// order; SelectedUnitOfMeasurementName and the saved SizeUnit hold that string.
			foreach (var unitOfMeasurement in (TackleUnitOfMeasurement[])Enum.GetValues(typeof(TackleUnitOfMeasurement)))
			{
				UnitsOfMeasurement.Add(unitOfMeasurement.GetDescription());
			}
		}

		private void LoadCategories()
		{
			var allCategoriesResult = _lureCategoryDataService.GetAllNotDeleted();
			if (allCategoriesResult.Success)
			{
				var categories = allCategoriesResult.Payload;
				// Sorted by name with string.Compare, which is culture-sensitive and places null
				// names first. On failure the existing list is kept and the result is logged.
				Array.Sort(categories, (a, b) => string.Compare(a.Name, b.Name));
				Categories = new MvxObservableCollection<GearCategory>(categories);
			}
			else
			{
				LoggingService.LogServiceResult(allCategoriesResult, methodName: nameof(LoadCategories));
			}
		}

		private void LoadBrandsForCategory()
		{
			// Runs again after the category setter's own reset; with no category, Brands is
			// emptied instead of fetched.
			SelectedBrand = null;

			if (SelectedCategory == null)
			{
				Brands.Clear();
				return;
			}

			var allBrandsResult = _BrandDataService.GetAllForGearCategory(SelectedCategory.Id);
			if (allBrandsResult.Success)
			{
				var brands = allBrandsResult.Payload;
				Array.Sort(brands, (a, b) => string.Compare(a.Name, b.Name));
				Brands = new MvxObservableCollection<Brand>(brands);
			}
			else
			{
				LoggingService.LogServiceResult(allBrandsResult, methodName: nameof(LoadBrandsForCategory));
			}
		}

		private void LoadLures()
		{
			// While editing, the loaded lure is kept so that Prepare can restore it. A new form
			// clears the lure whenever the brand changes.
			if(!IsEditingExistingGear)
			{
				SelectedLure = null;
			}

			// && binds tighter than ||, so the list is cleared when there is no category, or when
			// there is neither a picked nor a typed brand. A typed brand passes a null
			// SelectedBrand to the service.
			if (SelectedBrand == null && string.IsNullOrWhiteSpace(UserDefinedBrand) || SelectedCategory == null)
			{
				Lures.Clear();
				return;
			}

			var allLuresResult = _lureDataService.GetAllForCategoryAndBrand(SelectedCategory, SelectedBrand);

			if (allLuresResult.Success)
			{
				var lures = allLuresResult.Payload;
				Lures = new MvxObservableCollection<Lure>(lures.Where(l => !string.IsNullOrWhiteSpace(l.Name)));

				var lureForUserDefinedBrand = lures.FirstOrDefault(l => string.IsNullOrWhiteSpace(l.Name));
				if (SelectedLure != null && SelectedLure.Id == _lureForUserDefinedLure?.Id)
				{
					var userDefinedLure = UserDefinedLure;
					SelectedLure = lureForUserDefinedBrand;
					UserDefinedLure = userDefinedLure;
				}
				_lureForUserDefinedLure = lureForUserDefinedBrand;
			}
			else
			{
				LoggingService.LogServiceResult(allLuresResult, methodName: nameof(LoadLures));
			}
		}

		private void LoadManufacturerColorsForManufacturer()
		{
			// As in LoadLures, an edit keeps the loaded colour while a new form clears it.
			if (!IsEditingExistingGear)
			{
				SelectedColorItem = null;
			}

			// Colours need a picked catalogue brand, so with a typed brand the list is always
			// empty.
			if (SelectedCategory == null || SelectedBrand == null || SelectedLure == null)
			{
				ManufacturerColors.Clear();
				return;
			}

			var allManufacturerColorsResult = _manufacturerColorDataService.GetAllForGearFamily(SelectedLure);
			if (allManufacturerColorsResult.Success)
			{
				// Colours with any Deleted value are dropped, then the rest are sorted by
				// ColorName.
				var manufacturerColors = allManufacturerColorsResult.Payload.Where(mc => !mc.Deleted.HasValue).SafeToArray();
				Array.Sort(manufacturerColors, (a, b) => string.Compare(a.ColorName, b.ColorName));
				ManufacturerColors = new MvxObservableCollection<GearItem>(manufacturerColors);
			}
			else
			{
				LoggingService.LogServiceResult(allManufacturerColorsResult, methodName: nameof(LoadManufacturerColorsForManufacturer));
			}
		}

		private void LoadColors()
		{
			var allColorsResult = _colorDataService.GetAll();
			if (allColorsResult.Success)
			{
				var colors = allColorsResult.Payload;
				Array.Sort(colors, (a, b) => string.Compare(a.Name, b.Name));
				Colors = new MvxObservableCollection<Color>(colors);
			}
			else
			{
				LoggingService.LogServiceResult(allColorsResult, methodName: nameof(LoadColors));
			}
		}

		protected override ServiceResult<UserGear> SaveRecord()
		{
			// The photo is saved before the name check, so this step has already run when
			// validation fails.
			var anglrImageUrl = SavePhoto();

			if (SelectedLure == null || string.IsNullOrWhiteSpace(SelectedLureName))
			{
				return ServiceResult<UserGear>.IsFailure("You must select or enter a Name");
			}

			// Catalogue picks and typed values are sent together. Typed values are cleared
			// whenever a catalogue item is picked at the same level, but SelectedLure is also set
			// when a lure name is typed.
			var saveResult = _userLureDataService.SaveUserLure(new UserLure
			{
				Id = ExistingGearId,

				Notes = NotesToSave(),
				ImageUrl = anglrImageUrl,
				PrimaryColor = PrimaryColor,
				SecondaryColor = SecondaryColor,
				Size = Size,
				GearItem = SelectedColorItem,
				SizeUnit = SelectedUnitOfMeasurementName,
				GearFamily = SelectedLure,

				CustomLure = UserDefinedLure,
				CustomBrand = UserDefinedBrand,
				CustomColorName = UserDefinedColorName
			});

			// A failed save is passed back as a failure built from the data service's result.
			if (saveResult.Failure) return ServiceResult<UserGear>.IsFailure(saveResult);

			return ServiceResult<UserGear>.IsSuccess(saveResult.Payload);
		}
	}
}
