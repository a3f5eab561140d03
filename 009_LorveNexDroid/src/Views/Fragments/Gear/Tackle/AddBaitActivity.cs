/*
 * Shows an Android activity form for adding a bait to tackle: it sets the layout, finds its
 * controls, sets up three pickers, and binds them to AddBaitViewModel through the base class's
 * BindingSet. The back, photo, notes, save and save-and-copy controls are given to the base class
 * through overrides; this class binds none of them itself. The length field works in two steps: a
 * tap runs a view model command, and the view model asks for text through
 * RequestLengthTextInteraction, which this activity hands to the inherited OnTextRequested.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Fragments.Gear.Tackle
{
    public class AddBaitActivity : AddTackleBaseActivity<AddBaitViewModel, UserBait>
    {
        private TextView _backButton;
        private TextView _titleTextView;
        private AddPhotoControl _addPhotoControl;
        private PickerFormControl _categoryPickerControl;
        private PickerFormControl _baitPickerControl;
        private TextInputFormControl _lengthTextControl;
        private PickerFormControl _unitOfMeasurementControl;
        private NotesFormControl _notesControl;
        private Button _saveButton;
        private Button _saveAndCopyButton;

        /// <summary>
        /// The base class reaches these five controls only through the overrides, so every one must
        /// be assigned in OnCreate.
        /// </summary>
        protected override TextView BackButton => _backButton;
        protected override AddPhotoControl FormPhotoControl => _addPhotoControl;
        protected override NotesFormControl FormNotesFormControl => _notesControl;
        protected override Button FormSaveButton => _saveButton;
        protected override Button FormSaveAndCopyButton => _saveAndCopyButton;

        /// <summary>
        /// The base OnCreate runs first, then SetContentView, because FindViewById can only find
        /// controls once the layout is set.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.fragment_add_bait);
            _backButton = FindViewById<TextView>(Resource.Id.back_button);
            _titleTextView = FindViewById<TextView>(Resource.Id.title_textView);
            _addPhotoControl = FindViewById<AddPhotoControl>(Resource.Id.photo_control);
            _categoryPickerControl = FindViewById<PickerFormControl>(Resource.Id.category_control);
            _baitPickerControl = FindViewById<PickerFormControl>(Resource.Id.bait_control);
            _lengthTextControl = FindViewById<TextInputFormControl>(Resource.Id.length_control);
            _unitOfMeasurementControl = FindViewById<PickerFormControl>(Resource.Id.unit_control);
            _notesControl = FindViewById<NotesFormControl>(Resource.Id.notes_control);
            _saveButton = FindViewById<Button>(Resource.Id.save_button);
            _saveAndCopyButton = FindViewById<Button>(Resource.Id.save_and_copy_button);

            // Pickers in this activity use SupportFragmentManager, as it is an activity. As in the
            // line form, the bait name is read through an explicit cast to GearFamily.
            _categoryPickerControl.SetupPicker<GearCategory>(SupportFragmentManager, (c) => c.Name);
            _baitPickerControl.SetupPicker<Bait>(SupportFragmentManager, (b) => ((GearFamily)b).Name);
            // Units are plain strings, so each one is shown as itself.
            _unitOfMeasurementControl.SetupPicker<string>(SupportFragmentManager, (b) => b);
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

            bindingSet.Bind(this).For(v => v.RequestLengthTextInteraction).To(vm => vm.RequestLengthTextInteraction);

            bindingSet.Bind(_lengthTextControl).For("Click").To(vm => vm.LengthSelectedCommand); 
            // TwoWay means text entered in the length control is also written back to the view
            // model's Length, not just displayed from it.
            bindingSet.Bind(_lengthTextControl).For(v => v.ValueText).To(vm => vm.Length).TwoWay();

            bindingSet.Bind(_categoryPickerControl).For(p => p.ItemsSource).To(vm => vm.Categories);
            bindingSet.Bind(_categoryPickerControl).For(nameof(_categoryPickerControl.SelectedItem)).To(vm => vm.SelectedCategory);
            bindingSet.Bind(_categoryPickerControl).For(v => v.ValueText).To(vm => vm.SelectedCategoryName);
            bindingSet.Bind(_categoryPickerControl).For(v => v.ClearCommand).To(vm => vm.ClearCategoryCommand);

            bindingSet.Bind(_baitPickerControl).For(p => p.ItemsSource).To(vm => vm.Baits);
            bindingSet.Bind(_baitPickerControl).For(nameof(_baitPickerControl.SelectedItem)).To(vm => vm.SelectedBait);
            bindingSet.Bind(_baitPickerControl).For(v => v.ValueText).To(vm => vm.SelectedBaitName);
            bindingSet.Bind(_baitPickerControl).For(v => v.ClearCommand).To(vm => vm.ClearBaitCommand);

            bindingSet.Bind(_unitOfMeasurementControl).For(p => p.ItemsSource).To(vm => vm.UnitsOfMeasurement);
            // Both SelectedItem and ValueText bind to SelectedUnitOfMeasurementName, because the
            // items are strings: the selected item and its display text are the same value.
            bindingSet.Bind(_unitOfMeasurementControl).For(nameof(_unitOfMeasurementControl.SelectedItem)).To(vm => vm.SelectedUnitOfMeasurementName);
            bindingSet.Bind(_unitOfMeasurementControl).For(v => v.ValueText).To(vm => vm.SelectedUnitOfMeasurementName);
            bindingSet.Bind(_unitOfMeasurementControl).For(v => v.ClearCommand).To(vm => vm.ClearUnitCommand);

            return true;
        }

        MvxInteractionHelper<TextInputAction> _requestLengthTextInteraction;
        /// <summary>
        /// Stays null until the binding sets it; each set wraps the new interaction in a fresh
        /// helper that passes requests to OnTextRequested.
        /// </summary>
        public IMvxInteraction<TextInputAction> RequestLengthTextInteraction
        {
            get => _requestLengthTextInteraction?.Interaction;
            set => _requestLengthTextInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
