/*
 * Drives the add/edit form for a line: the user picks a category, then a brand, then a model from
 * catalog data, or types a custom brand or model, and can add a color, a test value and notes. The
 * property setters form a cascade: choosing a category reloads brands and clears the brand and
 * line, and choosing a brand reloads models and clears the line. Any code that sets several of
 * these must therefore go category, brand, line, in that order. Text prompts are raised to the
 * view through interactions whose callbacks write the entered text back into properties. Saving
 * builds a UserLine and returns it as the close result.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GearFamily = PelraRio.Domain.Gear.GearFamily;

namespace PelraRio.Common.ViewModels.Gear.RodCombos
{
    /// <summary>
    /// Accepts either a stored UserLine, to edit it, or a catalog Line, to preselect it.
    /// </summary>
    public class AddLineViewModel: AddRodComboBaseViewModel<UserLine>,
        IMvxViewModel<UserLine, IEnumerable<UserLine>>,
        IMvxViewModel<Line, IEnumerable<UserLine>>
    {
        /// <summary>
        /// The view subscribes to these interactions and shows a text prompt for each raised
        /// TextInputAction; the action's Callback applies what the user entered.
        /// </summary>
        private readonly MvxInteraction<TextInputAction> _requestUserDefinedLineBrandInteraction =
            new MvxInteraction<TextInputAction>();

        private readonly MvxInteraction<TextInputAction> _requestUserDefinedLineInteraction =
            new MvxInteraction<TextInputAction>();

        private readonly MvxInteraction<TextInputAction> _requestLineTestInteraction =
            new MvxInteraction<TextInputAction>();

        /// <summary>
        /// Services are resolved from the MvvmCross IoC container when the object is constructed,
        /// so they must be registered before this view model is created.
        /// </summary>
        private readonly LineDataService _lineDataService = Mvx.IoCProvider.Resolve<LineDataService>();

        private readonly LineCategoryDataService _lineCategoryDataService =
            Mvx.IoCProvider.Resolve<LineCategoryDataService>();

        private readonly ColorDataService _colorDataService = Mvx.IoCProvider.Resolve<ColorDataService>();

        private readonly UserLineDataService _userLineDataService = Mvx.IoCProvider.Resolve<UserLineDataService>();

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

        private MvxObservableCollection<GearCategory> _LineCategories = new MvxObservableCollection<GearCategory>();
        private MvxObservableCollection<Brand> _lineBrands = new MvxObservableCollection<Brand>();
        private MvxObservableCollection<Color> _lineColors = new MvxObservableCollection<Color>();
        private MvxObservableCollection<Line> _lines = new MvxObservableCollection<Line>();
        /// <summary>
        /// Each selected object has a matching Name string. The Name is what the form shows and
        /// what the required-field check reads, so it can hold typed custom text when no catalog
        /// object is selected.
        /// </summary>
        private GearCategory _selectedLineCategory;
        private string _selectedLineCategoryName;
        private string _userDefinedLineBrand;
        private string _selectedLineBrandName;
        private Brand _selectedLineBrand;
        private string _lineTest;
        private string _selectedLineColorName;
        private Color _selectedLineColor;
        private Line _selectedLine;
        private string _selectedLineName;
        private string _userDefinedLine;

        public string Title => IsEditingExistingGear ? "Edit Line" : "Add Line";

        /// <summary>
        /// Brand and line count as filled whether they come from the catalog or were typed, because
        /// only the Name strings are checked; color and test are optional.
        /// </summary>
        protected override bool RequiredFieldsArePopulated =>
            SelectedLineCategory != null
            && !string.IsNullOrWhiteSpace(SelectedLineBrandName)
            && !string.IsNullOrWhiteSpace(SelectedLineName);

        /// <summary>
        /// True as soon as any field holds a value, or when the base class reports unsaved data.
        /// </summary>
        protected override bool FormHasUnsavedData =>
            !(
                SelectedLineCategory == null 
                && string.IsNullOrWhiteSpace(SelectedLineBrandName)
                && string.IsNullOrWhiteSpace(SelectedLineName)
                && SelectedLineColor == null
                && string.IsNullOrWhiteSpace(LineTest))
            || base.FormHasUnsavedData;

        /// <summary>
        /// Uses the catalog image of the selected line; this is null when no line is selected.
        /// </summary>
        protected override string AnglrImageForGear => SelectedLine?.ImageUrl;

        public IMvxInteraction<TextInputAction> RequestUserDefinedLineBrandInteraction =>
            _requestUserDefinedLineBrandInteraction;

        public IMvxInteraction<TextInputAction> RequestUserDefinedLineInteraction =>
            _requestUserDefinedLineInteraction;

        public IMvxInteraction<TextInputAction> RequestLineTestInteraction =>
            _requestLineTestInteraction;

        protected override UserLine ExistingGear { get; set; }

        /// <summary>
        /// If the lookup fails, the form stays empty and nothing is shown or logged.
        /// </summary>
        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);

            if (recordId != null)
            {
                var userLine = _userLineDataService.Get(recordId.Value);
                if (userLine.Success)
                {
                    PopulateDataForEditing(userLine.Payload);
                }
            }
        }

        /// <summary>
        /// The id overload loads and populates the stored copy first; repopulating from the passed
        /// object afterwards makes its values win. Does nothing when the object or its Id is null.
        /// </summary>
        public void Prepare(UserLine userLine)
        {
            if (userLine?.Id != null)
            {
                Prepare(userLine.Id);
                PopulateDataForEditing(userLine);
            }
        }

        /// <summary>
        /// Order matters: the brand setter reloads models and clears SelectedLine, so setting the
        /// line before the brand would wipe it.
        /// </summary>
        public void Prepare(Line line)
        {
            SelectedLineCategory = line.GearCategory;
            SelectedLineBrand = line.Brand;
            SelectedLine = line;
            ResetFieldAvailability();
        }

        /// <summary>
        /// ImageIsUserProvided is true only when the stored record has its own image. The custom
        /// brand is applied after the catalog brand: a non-null custom brand clears the catalog
        /// brand and replaces the brand name. SelectedLine survives this, because
        /// LoadModelsForBrand returns before clearing when the brand is null.
        /// </summary>
        private void PopulateDataForEditing(UserLine userLine)
        {
            ExistingGear = userLine;
            ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);
            
            SelectedLineCategory = userLine.Line?.GearCategory;
            SelectedLineBrand = userLine.Line?.Brand;
            SelectedLine = userLine.Line;
            UserDefinedLineBrand = userLine.CustomBrand;
            UserDefinedLine = userLine.CustomLine;
            SelectedLineColor = userLine.Color;
            LineTest = userLine.LineTest;
            Notes = userLine.Notes;
            
            ResetFieldAvailability();
        }

        /// <summary>
        /// Categories and colors are loaded once here, while brands and models load only when a
        /// category or brand changes.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            LoadLineCategories();
            LoadColors();
        }

        private void LoadLineCategories()
        {
            var lineCategoriesResult = _lineCategoryDataService.GetAllNotDeleted();
            if (lineCategoriesResult.Success)
            {
                var sortedLineCategories = lineCategoriesResult.Payload;
                // Array.Sort works in place on Payload, so passing Payload on the next line still
                // yields the sorted order; null names sort first.
                Array.Sort(sortedLineCategories, (a, b) => string.Compare(a.Name, b.Name));
                LineCategories = new MvxObservableCollection<GearCategory>(lineCategoriesResult.Payload);
            }
            else
            {
                LoggingService.LogServiceResult(lineCategoriesResult);
            }
        }

        /// <summary>
        /// SelectedLine is cleared even when the category is null. On success the brand is cleared
        /// through its setter, which also nulls the brand name; on failure the previous brand list
        /// and brand selection stay.
        /// </summary>
        private void LoadBrands()
        {
            SelectedLine = null;

            if (SelectedLineCategory == null) return;

            var lineBrands = _lineDataService.GetLineBrandsForCategory(SelectedLineCategory);
            if (lineBrands.Success)
            {
                var sortedLineBrands = lineBrands.Payload;
                Array.Sort(sortedLineBrands, (a, b) => string.Compare(a.Name, b.Name));
                LineBrands = new MvxObservableCollection<Brand>(sortedLineBrands);
                SelectedLineBrand = null;
            }
            else
            {
                LoggingService.LogServiceResult(lineBrands);
            }

            ResetFieldAvailability();
        }

        /// <summary>
        /// Returns without clearing anything when either selection is missing.
        /// </summary>
        private void LoadModelsForBrand()
        {
            if (SelectedLineCategory == null || SelectedLineBrand == null)
            {
                return;
            }

            SelectedLine = null;

            var lines = _lineDataService.GetAllForCategoryAndBrand(SelectedLineCategory, SelectedLineBrand);
            if (lines.Success) 
            {    
                var sortedLines = lines.Payload;
                Array.Sort(sortedLines, (a, b) => string.Compare(a.Name, b.Name));
                // Lines with blank names are left out of the picker; such an entry is used only as
                // the record behind a typed custom model.
                Lines = new MvxObservableCollection<Line>(sortedLines.Where(l => !string.IsNullOrWhiteSpace(l.Name)));
            }
            else
            {
                LoggingService.LogServiceResult(lines, $"Error getting line models for brand ID {SelectedLineBrand?.Id}");
            }

            ResetFieldAvailability();
        }

        private void LoadColors()
        {
            var lineColors = _colorDataService.GetAll();
            if (lineColors.Success)
            {   
                var sortedLineColors = lineColors.Payload;
                Array.Sort(sortedLineColors, (a, b) => string.Compare(a.Name, b.Name));
                LineColors = new MvxObservableCollection<Color>(sortedLineColors);
            }
            else
            {
                LoggingService.LogServiceResult(lineColors);
            }
        }

        /// <summary>
        /// CanSelectBrand and CanSelectLine are computed, so their change notifications must be
        /// raised by hand after every input that affects them.
        /// </summary>
        private void ResetFieldAvailability()
        {
            RaisePropertyChanged(nameof(CanSelectBrand));
            RaisePropertyChanged(nameof(CanSelectLine));
        }

        public bool CanSelectBrand => SelectedLineCategory != null;
        /// <summary>
        /// A model can be chosen once a category is set and the brand is either picked or typed.
        /// </summary>
        public bool CanSelectLine => CanSelectBrand && (SelectedLineBrand != null || !string.IsNullOrWhiteSpace(UserDefinedLineBrand));

        public MvxObservableCollection<GearCategory> LineCategories
        {
            get => _LineCategories;
            set => SetProperty(ref _LineCategories, value);
        }

        public GearCategory SelectedLineCategory
        {
            get => _selectedLineCategory;
            set
            {
                // The field is stored first so that LoadBrands reads the new category.
                SetProperty(ref _selectedLineCategory, value);
                SelectedLineCategoryName = _selectedLineCategory?.Name;
                LoadBrands();
            }
        }

        public string SelectedLineCategoryName
        {
            get => _selectedLineCategoryName;
            set => SetProperty(ref _selectedLineCategoryName, value);
        }

        public string UserDefinedLineBrand
        {
            get => _userDefinedLineBrand;
            set
            {
                SetProperty(ref _userDefinedLineBrand, value);
                // Assigning null leaves the catalog brand alone. Otherwise the catalog brand is
                // cleared before the name is set, because the SelectedLineBrand setter nulls
                // SelectedLineBrandName; in the reverse order the typed name would be erased.
                if (_userDefinedLineBrand != null)
                {
                    SelectedLineBrand = null;
                    SelectedLineBrandName = _userDefinedLineBrand;   
                }

                ResetFieldAvailability();
            }
        }
        
        public MvxObservableCollection<Brand> LineBrands
        {
            get => _lineBrands;
            set => SetProperty(ref _lineBrands, value);
        }

        public string SelectedLineBrandName
        {
            get => _selectedLineBrandName;
            set => SetProperty(ref _selectedLineBrandName, value);
        }
        
        public Brand SelectedLineBrand
        {
            get => _selectedLineBrand;
            set
            {
                SetProperty(ref _selectedLineBrand, value);
                // Only a non-null catalog brand clears the typed brand. Setting null keeps any
                // typed brand but still sets SelectedLineBrandName to null.
                if (_selectedLineBrand != null)
                {
                    UserDefinedLineBrand = null;
                }

                SelectedLineBrandName = _selectedLineBrand?.Name;
                LoadModelsForBrand();
                ResetFieldAvailability();
            }
        }

        public string LineTest
        {
            get => _lineTest;
            set => SetProperty(ref _lineTest, value);
        }

        public MvxObservableCollection<Color> LineColors
        {
            get => _lineColors;
            set => SetProperty(ref _lineColors, value);
        }

        public string SelectedLineColorName
        {
            get => _selectedLineColorName;
            set => SetProperty(ref _selectedLineColorName, value);
        }

        public Color SelectedLineColor
        {
            get => _selectedLineColor;
            set
            {
                SetProperty(ref _selectedLineColor, value);
                SelectedLineColorName = _selectedLineColor?.Name;
            }
        }

        public MvxObservableCollection<Line> Lines
        {
            get => _lines;
            set => SetProperty(ref _lines, value);
        }

        public Line SelectedLine
        {
            get => _selectedLine;
            set
            {
                SetProperty(ref _selectedLine, value);
                // Ignore discards the task, so the image loads without being awaited and the
                // setter returns right away.
                LoadAnglrImage(value?.ImageUrl).Ignore();
                
                SelectedLineName = _selectedLine?.Name;
            }
        }

        public string SelectedLineName
        {
            get => _selectedLineName;
            set => SetProperty(ref _selectedLineName, value);
        }

        public string UserDefinedLine
        {
            get => _userDefinedLine;
            set
            {
                SetProperty(ref _userDefinedLine, value);
                // Blank input leaves SelectedLineName as it is. ClearLineCommand therefore relies
                // on setting SelectedLine to null to clear the name.
                if (!string.IsNullOrWhiteSpace(_userDefinedLine))
                {
                    SelectedLineName = _userDefinedLine;
                }
            }
        }

        /// <summary>
        /// Each read of these properties builds a new command. Clearing cascades category, then
        /// brand, then line; setting the category to null runs LoadBrands, which clears the line
        /// and returns early, so the brand must still be cleared explicitly.
        /// </summary>
        public IMvxCommand ClearCategoryCommand =>
            new MvxCommand(() =>
            {
                SelectedLineCategory = null;
                ClearBrandCommand.Execute();
                ResetFieldAvailability();
            });

        public IMvxCommand ClearBrandCommand =>
            new MvxCommand(() =>
            {
                SelectedLineBrand = null;
                UserDefinedLineBrand = null;
                ClearLineCommand.Execute();
                ResetFieldAvailability();
            });

        public IMvxCommand ClearLineCommand =>
            new MvxCommand(() =>
            {
                SelectedLine = null;
                UserDefinedLine = null;
                ResetFieldAvailability();
            });
        
        public IMvxCommand ClearColorCommand =>
            new MvxCommand(() =>
            {
                SelectedLineColor = null;
            });

        /// <summary>
        /// The prompt starts empty, and any non-null text, even an empty string, replaces the
        /// catalog brand.
        /// </summary>
        public IMvxCommand UserDefinedLineBrandSelectedCommand =>
            new MvxCommand(() =>
            {
                var inputAction = new TextInputAction(
                    "Line Brand",
                    "Enter the Brand of your Line",
                    string.Empty,
                    TextInputType.Text,
                    null,
                    TextFormat.Normal,
                    "Save")
                {
                    Callback = text => UserDefinedLineBrand = text
                };

                _requestUserDefinedLineBrandInteraction.Raise(inputAction);
            });

        /// <summary>
        /// A custom model is attached to the blank-named catalog line for the current category and
        /// brand, so SaveCommand still has a SelectedLine. UserDefinedLine is set after
        /// SelectedLine, because the SelectedLine setter overwrites SelectedLineName with that
        /// entry's blank name. If no such entry exists, SelectedLine becomes null and saving is
        /// refused. Blank input or a failed lookup changes nothing.
        /// </summary>
        public IMvxCommand UserDefinedLineSelectedCommand =>
            new MvxCommand(() =>
            {
                var inputAction = new TextInputAction(
                    "Line Model",
                    "Enter the Model of your Line",
                    string.Empty,
                    TextInputType.Text,
                    null,
                    TextFormat.Normal,
                    "Save")
                {
                    Callback = text =>
                    {
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            var lines = _lineDataService.GetAllForCategoryAndBrand(SelectedLineCategory, SelectedLineBrand);
                            if (lines.Success)
                            {
                                SelectedLine = lines.Payload.FirstOrDefault(l => string.IsNullOrWhiteSpace(l.Name));
                                UserDefinedLine = text;
                            }
                        }
                    }
                };

                _requestUserDefinedLineInteraction.Raise(inputAction);
            });

        /// <summary>
        /// A decimal keyboard is requested, but the text is stored as given, without parsing.
        /// </summary>
        public IMvxCommand LineTestSelectedCommand =>
            new MvxCommand(() =>
            {
                var inputAction = new TextInputAction(
                    "Line Test",
                    "Enter the Test of your Line",
                    string.Empty,
                    TextInputType.Decimal,
                    null,
                    TextFormat.Normal,
                    "Save")
                {
                    Callback = text => LineTest = text
                };

                _requestLineTestInteraction.Raise(inputAction);
            });

        public IMvxAsyncCommand SaveCommand =>
            new MvxAsyncCommand(async () =>
            {
                // SelectedLine is required on top of the named fields because the saved UserLine's
                // GearFamily comes from it.
                if (!RequiredFieldsArePopulated || SelectedLine == null)
                {
                    InvokeShowMessage("Error", "You must fill out all required fields");
                    return;
                }

                var photoPath = SavePhoto();

                // In the case the user picked a model without selecting a brand but instead picked a 
                // brand from the set of available brands, we want to back fill the custom info in the
                // line with the selected Brand/Category
                if (SelectedLine != null && SelectedLineBrand != null)
                {
                    // This changes the shared Line object itself, not a copy made for saving.
                    SelectedLine.Brand = SelectedLineBrand;
                }

                if (SelectedLine != null && SelectedLineCategory != null)
                {
                    SelectedLine.GearCategory = SelectedLineCategory;
                }
                
                // Id comes from ExistingGearId, so an edit keeps the record's identity. No data
                // service is called here; the UserLine reaches the caller only through the close
                // result.
                var line = new UserLine
                {
                    Id = ExistingGearId,
                    Notes = NotesToSave(),
                    CustomBrand = UserDefinedLineBrand,
                    CustomLine = UserDefinedLine,
                    GearFamily = SelectedLine,
                    Color = SelectedLineColor,
                    LineTest = LineTest,
                    ImageUrl = photoPath
                };

                await NavigationService.Close<IEnumerable<UserGear>>(this, new[] { line });
            });

        /// <summary>
        /// When ShouldClose allows it, closes and returns the record that was being edited, which
        /// is null when adding.
        /// </summary>
        protected override async Task CloseAsync()
        {
            if (await ShouldClose())
                await NavigationService.Close<IEnumerable<UserGear>>(this, new[] {ExistingGear});
        }
    }
}
