/*
 * Builds the Android form for adding a user rod, wiring its controls to an AddRodViewModel through
 * MvvmCross data binding. OnCreateView inflates the layout, looks up each control into a field and
 * configures the pickers with their display-text selectors. SetupModelBindings then binds those
 * same fields, so it depends on OnCreateView having run first. Text entry for custom brands,
 * custom rod models and the two length fields goes the same way each time: a control fires a
 * view-model command, the view model raises an interaction, and the fragment handles it through
 * the shared OnTextRequested handler.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Fragments.Gear.RodCombos
{
    /// <summary>
    /// Two presentations are declared: one in the main navigation host under MainViewModel, and one
    /// in the rod-combo child container under AddRodComboContainerViewModel, both popping the back
    /// stack inclusively.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_host_fragment, true, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, null, false, null, "", MvxPopBackStack.Inclusive, false)]
    [MvxFragmentPresentation(typeof(AddRodComboContainerViewModel), Resource.Id.rod_combos_child_fragment_container_view, true, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, null, false, null, "", MvxPopBackStack.Inclusive, false)]
    public class AddRodFragment : AddRodComboBaseFragment<AddRodViewModel, UserRod>
    {
        /// <summary>
        /// These fields are null until OnCreateView assigns them, and every binding below reads
        /// them.
        /// </summary>
        private TextView _titleTextView;
        private TextView _cancelButton;
        private AddPhotoControl _addPhotoControl;

        private PickerFormControl _categoryPickerControl;
        private PickerFormControl _brandPickerControl;
        private PickerFormControl _powerPickerFormControl;
        private PickerFormControl _actionPickerFormControl;

        private PickerFormControl _rodModelPickerFormControl;

        private TextInputFormControl _lengthFeetTextFormControl;
        private TextInputFormControl _lengthInchesTextFormControl;

        private NotesFormControl _notesFormControl;
        private Button _saveButton;

        /// <summary>
        /// These overrides give the base fragment this layout's cancel, notes and photo controls.
        /// </summary>
        protected override TextView BackButton => _cancelButton;
        protected override NotesFormControl FormNotesFormControl => _notesFormControl;
        protected override AddPhotoControl FormPhotoControl => _addPhotoControl;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is discarded; only the view from BindingInflate is returned, so
            // bindings attach to this fragment's layout.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_add_rod, container, false);

            _titleTextView = view.FindViewById<TextView>(Resource.Id.textViewTitle);
            _cancelButton = view.FindViewById<TextView>(Resource.Id.textViewCancel);
            _addPhotoControl = view.FindViewById<AddPhotoControl>(Resource.Id.upload_photo_control);

            _categoryPickerControl = view.FindViewById<PickerFormControl>(Resource.Id.pickerCategory);
            _brandPickerControl = view.FindViewById<PickerFormControl>(Resource.Id.pickerBrand);
            _powerPickerFormControl = view.FindViewById<PickerFormControl>(Resource.Id.power_picker);
            _actionPickerFormControl = view.FindViewById<PickerFormControl>(Resource.Id.pickerAction);

            _rodModelPickerFormControl = view.FindViewById<PickerFormControl>(Resource.Id.rod_picker);

            _lengthFeetTextFormControl = view.FindViewById<TextInputFormControl>(Resource.Id.lengthFeetTextControl);
            _lengthInchesTextFormControl = view.FindViewById<TextInputFormControl>(Resource.Id.lengthInchesTextControl);

            _notesFormControl = view.FindViewById<NotesFormControl>(Resource.Id.notesControl);
            _saveButton = view.FindViewById<Button>(Resource.Id.button_save);

            // The cancel label uses the FontAwesome typeface from the base fragment.
            _cancelButton.Typeface = FontAwesome;

            // Each picker gets the child fragment manager and a function that turns an item into
            // its display text.
            _categoryPickerControl.SetupPicker<GearCategory>(ChildFragmentManager,
                item => item.Name);

            // Brand and rod-model pickers add a custom option, whose selection is bound to a
            // user-defined command in SetupModelBindings.
            _brandPickerControl.SetupPickerWithCustomOption<Brand>(ChildFragmentManager,
                item => item.Name);

            // Power and action are nullable enums, so the selector uses ?. and a null entry shows
            // null text instead of throwing.
            _powerPickerFormControl.SetupPicker<RodPower?>(ChildFragmentManager,
                item => item?.GetDescription());

            _actionPickerFormControl.SetupPicker<RodAction?>(ChildFragmentManager,
                item => item?.GetDescription());

            _rodModelPickerFormControl.SetupPickerWithCustomOption<Rod>(ChildFragmentManager,
                item => item.Name);
            return view;
        }

        protected override bool SetupModelBindings()
        {
            // The base result is ignored; this override always reports true after adding its own
            // bindings.
            base.SetupModelBindings();
            BindingSet.Bind(_titleTextView).To(vm => vm.Title);

            BindingSet.Bind(_cancelButton).For("Click").To(vm => vm.CloseCommand);

            // Each picker follows the same pattern: its item source, the selected item, the
            // displayed value text and a clear command, each bound to matching view-model members.
            BindingSet.Bind(_categoryPickerControl).For(p => p.ItemsSource).To(vm => vm.RodCategories);
            BindingSet.Bind(_categoryPickerControl).For("SelectedItem").To(vm => vm.SelectedRodCategory);
            BindingSet.Bind(_categoryPickerControl).For(v => v.ValueText).To(vm => vm.SelectedRodCategoryName);
            BindingSet.Bind(_categoryPickerControl).For(v => v.ClearCommand).To(vm => vm.ClearCategoryCommand);

            BindingSet.Bind(_brandPickerControl).For(p => p.ItemsSource).To(vm => vm.Brands);
            BindingSet.Bind(_brandPickerControl).For("SelectedItem").To(vm => vm.SelectedBrand);
            // Choosing the custom brand option runs UserDefinedBrandSelectedCommand. The view
            // model's brand interaction is bound to this fragment's manufacturer property, which
            // asks the user for the text.
            BindingSet.Bind(_brandPickerControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.UserDefinedBrandSelectedCommand);
            BindingSet.Bind(this).For(v => v.RequestUserDefinedManufacturerInteraction).To(vm => vm.RequestUserDefinedBrandInteraction);
            BindingSet.Bind(_brandPickerControl).For(v => v.ValueText).To(vm => vm.SelectedBrandName);
            // IsEnabled follows CanSelectBrand, so the view model can lock the brand picker.
            BindingSet.Bind(_brandPickerControl).For(v => v.IsEnabled).To(vm => vm.CanSelectBrand);
            BindingSet.Bind(_brandPickerControl).For(v => v.ClearCommand).To(vm => vm.ClearBrandCommand);

            BindingSet.Bind(_powerPickerFormControl).For(p => p.ItemsSource).To(vm => vm.RodPowers);
            BindingSet.Bind(_powerPickerFormControl).For("SelectedItem").To(vm => vm.SelectedRodPower);
            BindingSet.Bind(_powerPickerFormControl).For(v => v.ValueText).To(vm => vm.SelectedRodPowerName);
            BindingSet.Bind(_powerPickerFormControl).For(v => v.ClearCommand).To(vm => vm.ClearPowerCommand);

            BindingSet.Bind(_actionPickerFormControl).For(p => p.ItemsSource).To(vm => vm.RodActions);
            BindingSet.Bind(_actionPickerFormControl).For("SelectedItem").To(vm => vm.SelectedRodAction);
            BindingSet.Bind(_actionPickerFormControl).For(v => v.ValueText).To(vm => vm.SelectedRodActionName);
            BindingSet.Bind(_actionPickerFormControl).For(v => v.ClearCommand).To(vm => vm.ClearActionCommand);

            BindingSet.Bind(_rodModelPickerFormControl).For(o => o.ItemsSource).To(vm => vm.Rods);
            BindingSet.Bind(_rodModelPickerFormControl).For("SelectedItem").To(vm => vm.SelectedRod);
            // The rod model uses the same custom-entry path as brand, and CanSelectRod enables or
            // disables the picker.
            BindingSet.Bind(_rodModelPickerFormControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.UserDefinedRodSelectedCommand);
            BindingSet.Bind(this).For(v => v.RequestUserDefinedRodInteraction).To(vm => vm.RequestUserDefinedRodInteraction);
            BindingSet.Bind(_rodModelPickerFormControl).For(v => v.ValueText).To(vm => vm.SelectedRodName);
            BindingSet.Bind(_rodModelPickerFormControl).For(v => v.IsEnabled).To(vm => vm.CanSelectRod);
            BindingSet.Bind(_rodModelPickerFormControl).For(v => v.ClearCommand).To(vm => vm.ClearRodCommand);

            // Tapping a length control runs its command, the view model raises the interaction
            // that asks for a value, and the two-way ValueText binding sends edits back to
            // LengthFeet or LengthInches.
            BindingSet.Bind(this).For(v => v.RequestLengthFeetInteraction).To(vm => vm.RequestLengthFeetInteraction);
            BindingSet.Bind(_lengthFeetTextFormControl).For("Click").To(vm => vm.LengthFeetSelectedCommand);
            BindingSet.Bind(_lengthFeetTextFormControl).For(v => v.ValueText).To(vm => vm.LengthFeet).TwoWay();
            
            BindingSet.Bind(this).For(v => v.RequestLengthInchesInteraction).To(vm => vm.RequestLengthInchesInteraction);
            BindingSet.Bind(_lengthInchesTextFormControl).For("Click").To(vm => vm.LengthInchesSelectedCommand);
            BindingSet.Bind(_lengthInchesTextFormControl).For(v => v.ValueText).To(vm => vm.LengthInches).TwoWay();
            

            // With no For, the binding uses the Button's default Click target, so a tap runs
            // SaveCommand.
            BindingSet.Bind(_saveButton).To(vm => vm.SaveCommand);
            return true;
        }

        /// <summary>
        /// Each interaction is kept in a helper that subscribes OnTextRequested to the interaction
        /// supplied by binding.
        /// </summary>
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedManufacturerInteraction;

        /// <summary>
        /// The getter returns null until the binding sets a value. Each set builds a new helper
        /// around the new interaction.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturerInteraction
        {
            get => _requestUserDefinedManufacturerInteraction?.Interaction;
            set => _requestUserDefinedManufacturerInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        private MvxInteractionHelper<TextInputAction> _requestUserDefinedRodInteraction;

        /// <summary>
        /// Same pattern for the rod model's custom text entry, sharing the OnTextRequested handler.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestUserDefinedRodInteraction
        {
            get => _requestUserDefinedRodInteraction?.Interaction;
            set => _requestUserDefinedRodInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        private MvxInteractionHelper<TextInputAction> _requestLengthFeetInteraction;

        /// <summary>
        /// Feet entry uses the same helper and handler, so OnTextRequested serves all four text
        /// requests.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestLengthFeetInteraction
        {
            get => _requestLengthFeetInteraction?.Interaction;
            set => _requestLengthFeetInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        private MvxInteractionHelper<TextInputAction> _requestLengthInchesInteraction;

        /// <summary>
        /// Inches entry mirrors the feet property.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestLengthInchesInteraction
        {
            get => _requestLengthInchesInteraction?.Interaction;
            set => _requestLengthInchesInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
