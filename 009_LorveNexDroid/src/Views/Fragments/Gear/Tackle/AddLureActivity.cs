/*
 * Builds the add-lure form. OnCreate sets the layout, looks up each control and tells every picker
 * how to label its items. SetupModelBindings then adds its own bindings on top of the base
 * classes' bindings, tying each control to AddLureViewModel properties and commands. Each of the
 * seven pickers gets an item source, a selection, a display text and a clear command; brand, lure
 * and manufacturer colour also accept free text. When the view model needs typed text, for size or
 * a custom entry, it raises one of four interactions, and all four are routed to the inherited
 * OnTextRequested handler.
 */
using Android.OS;
using Android.Widget;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Domain.Gear;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Fragments.Gear.Tackle
{
    /// <summary>
    /// Pairs AddLureViewModel with UserLure. The base classes reach this class's controls through
    /// the overridden properties below to style the back button and bind the save buttons.
    /// </summary>
    public class AddLureActivity : AddTackleBaseActivity<AddLureViewModel, PelraRio.Domain.UserGear.UserLure>
    {
        /// <summary>
        /// Controls assigned in OnCreate; they stay null until then, and every setup call and
        /// binding below dereferences them.
        /// </summary>
        private TextView _backButton;
        private TextView _titleTextView;
        private AddPhotoControl _addPhotoControl;
        private PickerFormControl _categoryPickerControl;
        private PickerFormControl _brandPickerControl;
        private PickerFormControl _lurePickerControl;
        private PickerFormControl _manufacturerColorFormControl;
        private PickerFormControl _primaryColorPickerControl;
        private PickerFormControl _secondaryColorPickerControl;
        private TextInputFormControl _sizeTextControl;
        private PickerFormControl _unitOfMeasurementControl;
        private NotesFormControl _notesControl;
        private Button _saveButton;
        private Button _saveAndCopyButton;

        /// <summary>
        /// One helper per view-model interaction, each built by the matching property setter at the
        /// end of the class.
        /// </summary>
        private MvxInteractionHelper<TextInputAction> _requestSizeTextInteraction;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedManufacturer;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedLureInteraction;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedManufacturerColor;


        /// <summary>
        /// These overrides hand the located controls to the base activities, so they return null
        /// until OnCreate has run its lookups.
        /// </summary>
        protected override TextView BackButton => _backButton;
        protected override AddPhotoControl FormPhotoControl => _addPhotoControl;
        protected override NotesFormControl FormNotesFormControl => _notesControl;
        protected override Button FormSaveButton => _saveButton;
        protected override Button FormSaveAndCopyButton => _saveAndCopyButton;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // FindViewById only finds controls once the layout is set, so every lookup must stay
            // after SetContentView.
            SetContentView(Resource.Layout.layout_add_lure);

            // A lookup yields null if the id is absent from layout_add_lure, and the setup and
            // bindings for that control would then throw.
            _backButton = FindViewById<TextView>(Resource.Id.button_back);
            _titleTextView = FindViewById<TextView>(Resource.Id.title);
            _addPhotoControl = FindViewById<AddPhotoControl>(Resource.Id.add_photo_control);
            _categoryPickerControl = FindViewById<PickerFormControl>(Resource.Id.picker_category);
            _brandPickerControl = FindViewById<PickerFormControl>(Resource.Id.picker_brand);
            _lurePickerControl = FindViewById<PickerFormControl>(Resource.Id.picker_lure);
            _manufacturerColorFormControl = FindViewById<PickerFormControl>(Resource.Id.picker_color_name);
            _primaryColorPickerControl = FindViewById<PickerFormControl>(Resource.Id.primary_color_picker_control);
            _secondaryColorPickerControl = FindViewById<PickerFormControl>(Resource.Id.secondary_color_picker_control);
            _sizeTextControl = FindViewById<TextInputFormControl>(Resource.Id.text_size);
            _unitOfMeasurementControl = FindViewById<PickerFormControl>(Resource.Id.picker_unit);
            _notesControl = FindViewById<NotesFormControl>(Resource.Id.notes_control);
            _saveButton = FindViewById<Button>(Resource.Id.button_save);
            _saveAndCopyButton = FindViewById<Button>(Resource.Id.button_save_as_copy);

            // Each picker receives the support fragment manager and a selector that turns an item
            // into its label. For example, a Brand shows its Name and a GearItem in the
            // manufacturer-colour list shows its ColorName.
            _categoryPickerControl.SetupPicker<GearCategory>(SupportFragmentManager, item => item.Name);
            // The custom-option variant is used for brand, lure and manufacturer colour. These are
            // the three pickers whose CustomInputSelectedCommand is bound to a user-defined input
            // command.
            _brandPickerControl.SetupPickerWithCustomOption<Brand>(SupportFragmentManager, item => item.Name);
            // Each Lure is cast to GearFamily before Name is read, so the label comes from Name as
            // declared on GearFamily.
            _lurePickerControl.SetupPickerWithCustomOption<Lure>(SupportFragmentManager, item => ((GearFamily)item).Name);
            _manufacturerColorFormControl.SetupPickerWithCustomOption<GearItem>(SupportFragmentManager, item => item.ColorName);
            _primaryColorPickerControl.SetupPicker<Color>(SupportFragmentManager, item => item.Name);
            _secondaryColorPickerControl.SetupPicker<Color>(SupportFragmentManager, item => item.Name);
            // Units are plain strings, so each item is its own label.
            _unitOfMeasurementControl.SetupPicker<string>(SupportFragmentManager, item => item);
        }

        protected override bool SetupModelBindings()
        {
            // Base bindings are registered first; the bindings below add to the same BindingSet.
            base.SetupModelBindings();

            BindingSet.Bind(_titleTextView)
                .To(vm => vm.Title);

            #region Size
            // The view model's size interaction is pushed into RequestSizeTextInteraction, whose
            // setter wraps it with OnTextRequested. The click binding below is what triggers
            // SizeSelectedCommand.
            BindingSet.Bind(this)
                .For(v => v.RequestSizeTextInteraction)
                .To(vm => vm.RequestSizeTextInteraction);

            BindingSet.Bind(_sizeTextControl)
                .For("Click")
                .To(vm => vm.SizeSelectedCommand);

            // Declared two-way so a value written into the control also updates Size, not only the
            // reverse.
            BindingSet.Bind(_sizeTextControl)
                .For(v => v.ValueText)
                .To(vm => vm.Size)
                .TwoWay();
            #endregion

            #region Lure Category
            BindingSet.Bind(_categoryPickerControl)
                .For(p => p.ItemsSource)
                .To(vm => vm.Categories);

            // Only this selection and the size text are declared two-way; the other SelectedItem
            // bindings use the binding's default mode.
            BindingSet.Bind(_categoryPickerControl)
                .For(v => v.SelectedItem)
                .To(vm => vm.SelectedCategory)
                .TwoWay();

            // The shown text comes from SelectedCategoryName rather than from the selector set in
            // OnCreate.
            BindingSet.Bind(_categoryPickerControl)
                .For(v => v.ValueText)
                .To(vm => vm.SelectedCategoryName);

            BindingSet.Bind(_categoryPickerControl)
                .For(v => v.ClearCommand)
                .To(vm => vm.ClearCategoryCommand);
            #endregion

            #region Brand 
            BindingSet.Bind(_brandPickerControl)
                .For(p => p.ItemsSource)
                .To(vm => vm.Brands);

            BindingSet.Bind(_brandPickerControl)
                .For(v => v.SelectedItem)
                .To(vm => vm.SelectedBrand);

            BindingSet.Bind(_brandPickerControl)
                .For(v => v.CustomInputSelectedCommand)
                .To(vm => vm.InputUserDefinedBrandCommand);

            // The view's RequestUserDefinedManufacturer property receives the view model's
            // RequestUserDefinedBrand interaction. Brand free-text requests therefore arrive
            // through it.
            BindingSet.Bind(this)
                .For(v => v.RequestUserDefinedManufacturer)
                .To(vm => vm.RequestUserDefinedBrand);

            BindingSet.Bind(_brandPickerControl)
                .For(v => v.ValueText)
                .To(vm => vm.SelectedBrandName);

            // The view model can disable the brand picker through CanSelectBrand. Lure and
            // manufacturer colour follow the same pattern with CanSelectLure and
            // CanSelectColorName.
            BindingSet.Bind(_brandPickerControl)
                .For(v => v.IsEnabled)
                .To(vm => vm.CanSelectBrand);

            BindingSet.Bind(_brandPickerControl)
                .For(v => v.ClearCommand)
                .To(vm => vm.ClearBrandCommand);
            #endregion

            #region Lure 
            BindingSet.Bind(_lurePickerControl)
                .For(p => p.ItemsSource)
                .To(vm => vm.Lures);

            BindingSet.Bind(_lurePickerControl)
                .For(v => v.SelectedItem)
                .To(vm => vm.SelectedLure);

            BindingSet.Bind(_lurePickerControl)
                .For(v => v.CustomInputSelectedCommand)
                .To(vm => vm.InputUserDefinedLureCommand);

            // Custom lure entry works in two steps. CustomInputSelectedCommand runs
            // InputUserDefinedLureCommand, and the view model's request for text then arrives
            // through this interaction.
            BindingSet.Bind(this)
                .For(v => v.RequestUserDefinedLureInteraction)
                .To(vm => vm.RequestUserDefinedLureInteraction);

            BindingSet.Bind(_lurePickerControl)
                .For(v => v.ValueText)
                .To(vm => vm.SelectedLureName);

            BindingSet.Bind(_lurePickerControl)
                .For(v => v.IsEnabled)
                .To(vm => vm.CanSelectLure);

            BindingSet.Bind(_lurePickerControl)
                .For(v => v.ClearCommand)
                .To(vm => vm.ClearLureCommand);
            #endregion

            #region Manufacturer Color
            BindingSet.Bind(_manufacturerColorFormControl)
                .For(p => p.ItemsSource)
                .To(vm => vm.ManufacturerColors);

            BindingSet.Bind(_manufacturerColorFormControl)
                .For(v => v.SelectedItem)
                .To(vm => vm.SelectedColorItem);

            BindingSet.Bind(_manufacturerColorFormControl)
                .For(v => v.CustomInputSelectedCommand)
                .To(vm => vm.InputUserDefinedManufacturerColorCommand);

            // Same two-step route as brand and lure, here for a user-defined manufacturer colour
            // name.
            BindingSet.Bind(this)
                .For(v => v.RequestUserDefinedManufacturerColor)
                .To(vm => vm.RequestUserDefinedManufacturerColor);

            BindingSet.Bind(_manufacturerColorFormControl)
                .For(v => v.ValueText)
                .To(vm => vm.SelectedColorName);

            BindingSet.Bind(_manufacturerColorFormControl)
                .For(v => v.IsEnabled)
                .To(vm => vm.CanSelectColorName);

            BindingSet.Bind(_manufacturerColorFormControl)
                .For(v => v.ClearCommand)
                .To(vm => vm.ClearColorItemCommand);
            #endregion

            #region Primary color
            // The primary and secondary pickers share the Colors list but keep separate
            // selections, display names and clear commands.
            BindingSet.Bind(_primaryColorPickerControl)
                .For(p => p.ItemsSource)
                .To(vm => vm.Colors);

            BindingSet.Bind(_primaryColorPickerControl)
                .For(v => v.SelectedItem)
                .To(vm => vm.PrimaryColor);

            BindingSet.Bind(_primaryColorPickerControl)
                .For(v => v.ValueText)
                .To(vm => vm.PrimaryColorName);

            BindingSet.Bind(_primaryColorPickerControl)
                .For(v => v.ClearCommand)
                .To(vm => vm.ClearPrimaryColorCommand);
            #endregion

            #region Secondary Color
            BindingSet.Bind(_secondaryColorPickerControl)
                .For(p => p.ItemsSource)
                .To(vm => vm.Colors);

            BindingSet.Bind(_secondaryColorPickerControl)
                .For(v => v.SelectedItem)
                .To(vm => vm.SecondaryColor);

            BindingSet.Bind(_secondaryColorPickerControl)
                .For(v => v.ValueText)
                .To(vm => vm.SecondaryColorName);

            BindingSet.Bind(_secondaryColorPickerControl)
                .For(v => v.ClearCommand)
                .To(vm => vm.ClearSecondaryColorCommand);
            #endregion

            #region Unit Of Measurement
            BindingSet.Bind(_unitOfMeasurementControl)
                .For(p => p.ItemsSource)
                .To(vm => vm.UnitsOfMeasurement);

            // The selection and the shown text are both bound to SelectedUnitOfMeasurementName,
            // because each unit item is already the string that is displayed.
            BindingSet.Bind(_unitOfMeasurementControl)
                .For(v => v.SelectedItem)
                .To(vm => vm.SelectedUnitOfMeasurementName);

            BindingSet.Bind(_unitOfMeasurementControl)
                .For(v => v.ValueText)
                .To(vm => vm.SelectedUnitOfMeasurementName);

            BindingSet.Bind(_unitOfMeasurementControl)
                .For(v => v.ClearCommand)
                .To(vm => vm.ClearUnitCommand);
            #endregion


            // The value returned by base.SetupModelBindings is not used; this method returns true
            // once all bindings are added.
            return true;
        }

        /// <summary>
        /// Assigned by the binding in SetupModelBindings, so the getter returns null until then.
        /// Each assignment builds a new helper that links the incoming interaction to
        /// OnTextRequested.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestSizeTextInteraction
        {
            get => _requestSizeTextInteraction?.Interaction;
            set => _requestSizeTextInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
        /// <summary>
        /// Same pattern as above. This property carries the view model's RequestUserDefinedBrand
        /// interaction.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturer
        {
            get => _requestUserDefinedManufacturer?.Interaction;
            set => _requestUserDefinedManufacturer = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestUserDefinedLureInteraction
        {
            get => _requestUserDefinedLureInteraction?.Interaction;
            set => _requestUserDefinedLureInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        /// <summary>
        /// Same pattern, carrying the view model's manufacturer-colour text request.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturerColor
        {
            get => _requestUserDefinedManufacturerColor?.Interaction;
            set => _requestUserDefinedManufacturerColor = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
