/*
 * Shows the reel form of the rod-combo flow, which can be presented in either of two hosts.
 * OnCreateView inflates the layout, caches each control in a field, sets up the three pickers and
 * gives the gear-ratio field its suffix. SetupModelBindings then ties those controls to the view
 * model. Four text-input interactions go the other way: the view model binds them into this
 * fragment's properties, and each setter wraps one in a helper that passes requests to
 * OnTextRequested.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using Android.Widget;
using Android.Text;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using Android.Graphics;
using PelraRio.Common.Models.Interaction;

namespace LorveNex.Droid.Views.Fragments.Gear.RodCombos
{
    /// <summary>
    /// Registers two host view models, each with its own fragment container; the true argument adds
    /// each presentation to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(AddRodComboContainerViewModel), 2131230964, true)]
    [MvxFragmentPresentation(typeof(MainViewModel), 2131231632, true)]
    public class AddReelFragment : AddRodComboBaseFragment<AddReelViewModel, UserReel>
    {
        private TextView _titleTextView;
        private TextView _cancelButton;
        private AddPhotoControl _photoFormControl;
        private PickerFormControl _typeFormControl;
        private PickerFormControl _brandFormControl;
        private PickerFormControl _modelFormControl;
        private TextInputFormControl _modelNumberFormControl;
        private TextInputWithSuffixFormControl _gearRatioFormControl;
        private NotesFormControl _notesFormControl;
        private Button _saveButton;

        /// <summary>
        /// The base class reaches the cancel label, notes and photo controls only through these
        /// overrides, so they return null until OnCreateView assigns the fields.
        /// </summary>
        protected override TextView BackButton => _cancelButton;
        protected override NotesFormControl FormNotesFormControl => _notesFormControl;
        protected override AddPhotoControl FormPhotoControl => _photoFormControl;

        /// <summary>
        /// Each helper is created by the matching property setter below and holds the interaction
        /// that the view model binds in.
        /// </summary>
        private MvxInteractionHelper<TextInputAction> _requestReelModelNumberInteraction;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedReelManufacturerInteraction;
        private MvxInteractionHelper<TextInputAction> _requestReelGearRatioInteraction;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedModelInteraction;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The base view is discarded; BindingInflate inflates this layout with the fragment's
            // binding context.
            var view = this.BindingInflate(2131427370, container, false);

            _titleTextView = view.FindViewById<TextView>(2131230958);
            _cancelButton = view.FindViewById<TextView>(2131230951);
            _photoFormControl = view.FindViewById<AddPhotoControl>(2131230956);
            _typeFormControl = view.FindViewById<PickerFormControl>(2131230960);
            _brandFormControl = view.FindViewById<PickerFormControl>(2131230949);
            _modelFormControl = view.FindViewById<PickerFormControl>(2131230954);
            _modelNumberFormControl = view.FindViewById<TextInputFormControl>(2131230953);
            _gearRatioFormControl = view.FindViewById<TextInputWithSuffixFormControl>(2131230952);
            _notesFormControl = view.FindViewById<NotesFormControl>(2131230955);
            _saveButton = view.FindViewById<Button>(2131230957);
            // The cancel label is drawn in the base class's FontAwesome typeface.
            _cancelButton.Typeface = FontAwesome;

            // Every picker opens its list through the child fragment manager and labels items by
            // Name; the brand and model pickers also offer a custom entry, which the
            // CustomInputSelectedCommand bindings handle.
            _typeFormControl.SetupPicker<GearCategory>(ChildFragmentManager, item => item.Name);
            _brandFormControl.SetupPickerWithCustomOption<Brand>(ChildFragmentManager, item => item.Name);
            _modelFormControl.SetupPickerWithCustomOption<Reel>(ChildFragmentManager, item => item.Name);
            // The ": 1" suffix is attached to the entered value, so an entry of 6.2 is presented
            // as 6.2 : 1.
            _gearRatioFormControl.SuffixText = ": 1";

            return view;
        }

        protected override bool SetupModelBindings()
        {
            // Base bindings are set up first; the ones below go into the same BindingSet.
            base.SetupModelBindings();

            BindingSet.Bind(_titleTextView).To(vm => vm.Title);
            BindingSet.Bind(_cancelButton).For("Click").To(vm => vm.CloseCommand);

            // List, selection, shown text and clear command are bound separately, so the label
            // comes from the view model's name property rather than from the selected item.
            BindingSet.Bind(_typeFormControl).For(v => v.ItemsSource).To(vm => vm.ReelCategories);
            BindingSet.Bind(_typeFormControl).For("SelectedItem").To(vm => vm.SelectedReelCategory);
            BindingSet.Bind(_typeFormControl).For(v => v.ValueText).To(vm => vm.SelectedReelCategoryName);
            BindingSet.Bind(_typeFormControl).For(v => v.ClearCommand).To(vm => vm.ClearCategoryCommand);
            
            BindingSet.Bind(_brandFormControl).For(p => p.ItemsSource).To(vm => vm.ReelBrands);
            BindingSet.Bind(_brandFormControl).For("SelectedItem").To(vm => vm.SelectedReelBrand);
            BindingSet.Bind(_brandFormControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.UserDefinedReelBrandSelectedCommand);
            // Binding to this fragment rather than to the control feeds the view model's
            // interaction into the property setter, which wraps it so that a custom-brand request
            // goes to OnTextRequested.
            BindingSet.Bind(this).For(v => v.RequestUserDefinedReelManufacturerInteraction).To(vm => vm.RequestUserDefinedReelBrandInteraction);
            BindingSet.Bind(_brandFormControl).For(v => v.ValueText).To(vm => vm.SelectedReelBrandName);
            // CanSelectBrand decides when the brand picker is usable; the model picker follows
            // CanSelectModel the same way.
            BindingSet.Bind(_brandFormControl).For(v => v.IsEnabled).To(vm => vm.CanSelectBrand);
            BindingSet.Bind(_brandFormControl).For(v => v.ClearCommand).To(vm => vm.ClearBrandCommand);

            BindingSet.Bind(_modelFormControl).For(v => v.ItemsSource).To(vm => vm.Models);
            BindingSet.Bind(_modelFormControl).For("SelectedItem").To(vm => vm.SelectedModel);
            BindingSet.Bind(_modelFormControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.UserDefinedReelSelectedCommand);
            BindingSet.Bind(this).For(v => v.RequestUserDefinedModelInteraction).To(vm => vm.RequestUserDefinedReelInteraction);
            BindingSet.Bind(_modelFormControl).For(v => v.ValueText).To(vm => vm.SelectedModelName);
            BindingSet.Bind(_modelFormControl).For(v => v.IsEnabled).To(vm => vm.CanSelectModel);
            BindingSet.Bind(_modelFormControl).For(v => v.ClearCommand).To(vm => vm.ClearReelCommand);

            BindingSet.Bind(this).For(v => v.RequestReelModelNumberInteraction).To(vm => vm.RequestReelModelNumberInteraction);
            // A tap runs the view model command, and TwoWay on ValueText writes text set in the
            // control back to ReelModelNumber; the gear-ratio field is wired the same way.
            BindingSet.Bind(_modelNumberFormControl).For(nameof(TextInputFormControl.Click)).To(vm => vm.ReelModelNumberSelectedCommand);
            BindingSet.Bind(_modelNumberFormControl).For(v => v.ValueText).To(vm => vm.ReelModelNumber).TwoWay();

            BindingSet.Bind(this).For(v => v.RequestReelGearRatioInteraction).To(vm => vm.RequestReelGearRatioInteraction);
            BindingSet.Bind(_gearRatioFormControl).For(nameof(TextInputWithSuffixFormControl.Click)).To(vm => vm.ReelGearRatioSelectedCommand);
            BindingSet.Bind(_gearRatioFormControl).For(v => v.ValueText).To(vm => vm.ReelGearRatio).TwoWay();

            BindingSet.Bind(_saveButton).To(vm => vm.SaveCommand);

            // Returns true once all bindings are registered; the base call's result is not used.
            return true;
        }

        /// <summary>
        /// The getter and setter must keep pointing at the same field.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestReelModelNumberInteraction
        {
            // Null until the view model binds an interaction.
            get => _requestReelModelNumberInteraction?.Interaction;
            // Every assignment builds a new helper around the value, replacing any earlier one,
            // with OnTextRequested as its handler.
            set =>
                _requestReelModelNumberInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestUserDefinedReelManufacturerInteraction
        {
            get => _requestUserDefinedReelManufacturerInteraction?.Interaction;
            set =>
                _requestUserDefinedReelManufacturerInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestReelGearRatioInteraction
        {
            get => _requestReelGearRatioInteraction?.Interaction;
            set =>
                _requestReelGearRatioInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestUserDefinedModelInteraction
        {
            get => _requestUserDefinedModelInteraction?.Interaction;
            set =>
                _requestUserDefinedModelInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
