/*
 * Shows an Android form for adding a fishing line to a rod combo: it inflates a layout, sets up
 * four pickers and a text field, and binds them to AddLineViewModel through the base class's
 * BindingSet. Lists, selections, display text, enabled state and clear commands come from the view
 * model. Free-text entry starts in a control, reaches a view model command, and comes back through
 * one of three interaction properties. Each of those properties hands its request to the inherited
 * OnTextRequested handler. The cancel button, photo control and notes control are exposed to the
 * base class through overrides.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Fragments.Gear.RodCombos
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frameLayoutDetail, true)]
    [MvxFragmentPresentation(typeof(AddRodComboContainerViewModel), Resource.Id.frameLayoutContent, true)]
    public class AddLineFragment : AddRodComboBaseFragment<AddLineViewModel, UserLine>
    {
        private TextView _titleTextView;
        private TextView _cancelButton;
        private AddPhotoControl _photoControl;
        private PickerFormControl _typeControl;
        private PickerFormControl _brandControl;
        private PickerFormControl _modelControl;
        private PickerFormControl _colorControl;
        private TextInputFormControl _lineTestControl;
        private NotesFormControl _notesControl;
        private Button _saveButton;

        /// <summary>
        /// The base class gets the cancel button, notes control and photo control only through
        /// these three overrides, so they must point at controls assigned in OnCreateView.
        /// </summary>
        protected override TextView BackButton => _cancelButton;
        protected override NotesFormControl FormNotesFormControl => _notesControl;
        protected override AddPhotoControl FormPhotoControl => _photoControl;

        /// <summary>
        /// The result of base.OnCreateView is discarded. The view is inflated with BindingInflate
        /// so its bindings attach to this fragment's binding context, and every control field is
        /// assigned before SetupModelBindings can use it.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_add_line, container, false);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.title_textView);
            _cancelButton = view.FindViewById<TextView>(Resource.Id.cancel_button);
            _photoControl = view.FindViewById<AddPhotoControl>(Resource.Id.photo_control);
            _typeControl = view.FindViewById<PickerFormControl>(Resource.Id.type_control);
            _brandControl = view.FindViewById<PickerFormControl>(Resource.Id.brand_control);
            _modelControl = view.FindViewById<PickerFormControl>(Resource.Id.model_control);
            _colorControl = view.FindViewById<PickerFormControl>(Resource.Id.color_control);
            _lineTestControl = view.FindViewById<TextInputFormControl>(Resource.Id.line_test_control);
            _notesControl = view.FindViewById<NotesFormControl>(Resource.Id.notes_control);
            _saveButton = view.FindViewById<Button>(Resource.Id.save_button);

            _cancelButton.Typeface = FontAwesome;
            // Each picker gets the child fragment manager and a function that turns an item into
            // its display text. Category and color use plain pickers, while brand and model also
            // allow a custom option.
            _typeControl.SetupPicker<GearCategory>(ChildFragmentManager, (c) => c.Name);
            _brandControl.SetupPickerWithCustomOption<Brand>(ChildFragmentManager, (b) => b.Name);
            // The display text for a line comes from the GearFamily Name, reached through an
            // explicit cast of each Line item.
            _modelControl.SetupPickerWithCustomOption<Line>(ChildFragmentManager, (b) => ((GearFamily)b).Name);
            _colorControl.SetupPicker<Color>(ChildFragmentManager, (c) => c.Name);

            return view;
        }

        /// <summary>
        /// Runs the base setup before adding this form's bindings to the shared BindingSet; it
        /// always returns true.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            var bindingSet = BindingSet;

            bindingSet.Bind(_titleTextView).To(vm => vm.Title);
            bindingSet.Bind(_cancelButton).For("Click").To(vm => vm.CloseCommand);

            bindingSet.Bind(_typeControl).For(v => v.ItemsSource).To(vm => vm.LineCategories);
            // SelectedItem is bound by its property name as a string, while the other properties
            // use lambda expressions; the same pattern appears for every picker below.
            bindingSet.Bind(_typeControl).For(nameof(_typeControl.SelectedItem)).To(vm => vm.SelectedLineCategory);
            bindingSet.Bind(_typeControl).For(v => v.ValueText).To(vm => vm.SelectedLineCategoryName);
            bindingSet.Bind(_typeControl).For(v => v.ClearCommand).To(vm => vm.ClearCategoryCommand);

            bindingSet.Bind(_brandControl).For(v => v.ItemsSource).To(vm => vm.LineBrands);
            bindingSet.Bind(_brandControl).For(nameof(_brandControl.SelectedItem)).To(vm => vm.SelectedLineBrand);
            // Choosing the custom option runs UserDefinedLineBrandSelectedCommand. The view
            // model's RequestUserDefinedLineBrandInteraction is bound to this fragment's
            // RequestUserDefinedLineManufacturerInteraction, which passes the request to
            // OnTextRequested.
            bindingSet.Bind(_brandControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.UserDefinedLineBrandSelectedCommand);
            bindingSet.Bind(this).For(v => v.RequestUserDefinedLineManufacturerInteraction).To(vm => vm.RequestUserDefinedLineBrandInteraction);
            bindingSet.Bind(_brandControl).For(v => v.ValueText).To(vm => vm.SelectedLineBrandName);
            // The brand picker is disabled whenever the view model's CanSelectBrand is false; the
            // model picker below follows CanSelectLine the same way.
            bindingSet.Bind(_brandControl).For(v => v.IsEnabled).To(vm => vm.CanSelectBrand);
            bindingSet.Bind(_brandControl).For(v => v.ClearCommand).To(vm => vm.ClearBrandCommand);

            bindingSet.Bind(_modelControl).For(v => v.ItemsSource).To(vm => vm.Lines);
            bindingSet.Bind(_modelControl).For(nameof(_modelControl.SelectedItem)).To(vm => vm.SelectedLine);
            bindingSet.Bind(_modelControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.UserDefinedLineSelectedCommand);
            bindingSet.Bind(this).For(v => v.RequestUserDefinedLineInteraction).To(vm => vm.RequestUserDefinedLineInteraction);
            bindingSet.Bind(_modelControl).For(v => v.ValueText).To(vm => vm.SelectedLineName);
            bindingSet.Bind(_modelControl).For(v => v.IsEnabled).To(vm => vm.CanSelectLine);
            bindingSet.Bind(_modelControl).For(v => v.ClearCommand).To(vm => vm.ClearLineCommand);

            bindingSet.Bind(_colorControl).For(v => v.ItemsSource).To(vm => vm.LineColors);
            bindingSet.Bind(_colorControl).For(nameof(_colorControl.SelectedItem)).To(vm => vm.SelectedLineColor);
            bindingSet.Bind(_colorControl).For(v => v.ValueText).To(vm => vm.SelectedLineColorName);
            bindingSet.Bind(_colorControl).For(v => v.ClearCommand).To(vm => vm.ClearColorCommand);

            // Tapping the line test field runs LineTestSelectedCommand, and the matching
            // interaction below carries the text request back. ValueText is bound without an
            // explicit mode, unlike the bait length field, which is TwoWay.
            bindingSet.Bind(_lineTestControl).For("Click").To(vm => vm.LineTestSelectedCommand); 
            bindingSet.Bind(this).For(v => v.RequestLineTestInteraction).To(vm => vm.RequestLineTestInteraction);
            bindingSet.Bind(_lineTestControl).For(v => v.ValueText).To(vm => vm.LineTest);

            // No target property is named, so the button's default binding target carries
            // SaveCommand.
            bindingSet.Bind(_saveButton).To(vm => vm.SaveCommand);

            return true;
        }

        MvxInteractionHelper<TextInputAction> _requestUserDefinedLineManufacturerInteraction;
        /// <summary>
        /// Before the binding sets this property the getter returns null. Each set replaces the
        /// helper with one that wraps the new interaction and routes it to OnTextRequested, and the
        /// two properties below work the same way.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestUserDefinedLineManufacturerInteraction
        {
            get => _requestUserDefinedLineManufacturerInteraction?.Interaction;
            set => _requestUserDefinedLineManufacturerInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        MvxInteractionHelper<TextInputAction> _requestUserDefinedLineInteraction;
        public IMvxInteraction<TextInputAction> RequestUserDefinedLineInteraction
        {
            get => _requestUserDefinedLineInteraction?.Interaction;
            set => _requestUserDefinedLineInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        MvxInteractionHelper<TextInputAction> _requestLineTestInteraction;
        public IMvxInteraction<TextInputAction> RequestLineTestInteraction
        {
            get => _requestLineTestInteraction?.Interaction;
            set => _requestLineTestInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
