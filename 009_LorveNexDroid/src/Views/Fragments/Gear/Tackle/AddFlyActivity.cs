/*
 * Builds the Android screen for adding a fly to the user's tackle, on top of the shared
 * tackle-form base activity. OnCreate loads the layout, finds each form control and sets up the
 * category picker. SetupModelBindings then binds the title, name, hook size and category to
 * AddFlyViewModel. Name and hook size are not typed in place: tapping them runs a view-model
 * command, and the view model asks for text through an interaction that this activity hands to
 * OnTextRequested.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using Android.Widget;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Fragments.Gear.Tackle
{
    public class AddFlyActivity : AddTackleBaseActivity<AddFlyViewModel, UserFly>
    {
        // Views
        private TextView _backButton;
        private TextView _titleTextView;
        private AddPhotoControl _addPhotoControl;
        private TextInputFormControl _nameTextControl;
        private PickerFormControl _categoryPickerControl;
        private TextInputFormControl _sizeTextControl;
        private NotesFormControl _notesControl;
        private Button _saveButton;
        private Button _saveAndCopyButton;

        protected override TextView BackButton => _backButton;
        protected override AddPhotoControl FormPhotoControl => _addPhotoControl;
        protected override NotesFormControl FormNotesFormControl => _notesControl;
        protected override Button FormSaveButton => _saveButton;
        protected override Button FormSaveAndCopyButton => _saveAndCopyButton;

        /// <summary>
        /// The base OnCreate runs first. The layout must be set before any FindViewById call, or
        /// every lookup below comes back null.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_add_fly_tackle_form);

            // Views
            _backButton = FindViewById<TextView>(Resource.Id.back_button);
            _titleTextView = FindViewById<TextView>(Resource.Id.title_text_view);
            _addPhotoControl = FindViewById<AddPhotoControl>(Resource.Id.add_photo_layout);
            _nameTextControl = FindViewById<TextInputFormControl>(Resource.Id.name_form_control);
            _categoryPickerControl = FindViewById<PickerFormControl>(Resource.Id.category_form_control);
            // The hook-size text control uses the hook_form_control id in this layout.
            _sizeTextControl = FindViewById<TextInputFormControl>(Resource.Id.hook_form_control);
            _notesControl = FindViewById<NotesFormControl>(Resource.Id.notes_form_control);
            _saveButton = FindViewById<Button>(Resource.Id.save_button);
            _saveAndCopyButton = FindViewById<Button>(Resource.Id.save_and_copy_button);

            // Category items are labelled by their Name. The picker gets SupportFragmentManager so
            // it can show its own dialog.
            _categoryPickerControl.SetupPicker<GearCategory>(SupportFragmentManager, item => item.Name);
        }

        /// <summary>
        /// The base bindings run first, covering the members this class supplies through the
        /// overridden properties (back button, photo, notes and save buttons). The fly-specific
        /// bindings are added after them.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_titleTextView).To((AddFlyViewModel vm) => vm.Title);

            // Name
            BindingSet.Bind(this).For(v => v.RequestNameInteraction).To((AddFlyViewModel vm) => vm.RequestNameInteraction);
            // Tapping the control runs the command instead of opening an editor. The view model
            // then raises RequestNameInteraction, bound on the line above.
            BindingSet.Bind(_nameTextControl).For(nameof(_nameTextControl.Click)).To((AddFlyViewModel vm) => vm.NameSelectedCommand);
            BindingSet.Bind(_nameTextControl).For(v => v.ValueText).To((AddFlyViewModel vm) => vm.Name).TwoWay();

            // Hook size
            BindingSet.Bind(this).For(v => v.RequestHookSizeTextInteraction).To((AddFlyViewModel vm) => vm.RequestHookSizeTextInteraction);
            BindingSet.Bind(_sizeTextControl).For(nameof(_sizeTextControl.Click)).To((AddFlyViewModel vm) => vm.HookSizeSelectedCommand);
            // TwoWay, so text set on the control flows back to HookSize as well as being shown
            // from it.
            BindingSet.Bind(_sizeTextControl).For(v => v.ValueText).To((AddFlyViewModel vm) => vm.HookSize).TwoWay();

            // Category
            BindingSet.Bind(_categoryPickerControl).For(p =>p.ItemsSource).To((AddFlyViewModel vm) => vm.Categories);
            // SelectedItem is bound by its name as a string rather than by a lambda.
            BindingSet.Bind(_categoryPickerControl).For(nameof(_categoryPickerControl.SelectedItem)).To((AddFlyViewModel vm) => vm.SelectedCategory);
            // The displayed text comes from SelectedCategoryName, separate from the selected item
            // itself.
            BindingSet.Bind(_categoryPickerControl).For(v => v.ValueText).To((AddFlyViewModel vm) => vm.SelectedCategoryName);
            BindingSet.Bind(_categoryPickerControl).For(v => v.ClearCommand).To((AddFlyViewModel vm) => vm.ClearCategoryCommand);

            return true;
        }



        private MvxInteractionHelper<TextInputAction> _requestNameTextInteraction;
        public IMvxInteraction<TextInputAction> RequestNameInteraction
        {
            get => _requestNameTextInteraction?.Interaction;
            // Each assignment from the binding replaces the helper and wraps the new interaction.
            // The getter returns null until the first assignment.
            set => _requestNameTextInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        private MvxInteractionHelper<TextInputAction> _requestHookSizeTextInteraction;
        public IMvxInteraction<TextInputAction> RequestHookSizeTextInteraction
        {
            get => _requestHookSizeTextInteraction?.Interaction;
            // Shares OnTextRequested with the name interaction, so both requests are handled by
            // the same callback.
            set => _requestHookSizeTextInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
