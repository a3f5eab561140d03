/*
 * Shows the top-level form for building a rod combo inside the combo container. OnCreateView
 * caches the controls. SetupModelBindings wires the name field to a text-input interaction and
 * binds three action rows to the view model's AddRod, AddReel and AddLine commands, each row
 * showing the chosen item's name. The name interaction is wrapped by a helper in its property
 * setter and is cleared in OnDestroyView.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Domain.UserGear;
using Android.Widget;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using Google.Android.Material.TextField;
using PelraRio.Common.Models.Interaction;

namespace LorveNex.Droid.Views.Fragments.Gear.RodCombos
{
    /// <summary>
    /// Only the container view model hosts this form, and the presentation is added to the back
    /// stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(AddRodComboContainerViewModel), 2131230964, true)]
    public class AddRodComboFragment : AddRodComboBaseFragment<AddRodComboViewModel, UserRig>
    {
        private TextView _cancelButton;
        private AddPhotoControl _addPhotoControl;
        private TextInputFormControl _comboNameFormControl;
        private ActionFormControl _addRodFormControl;
        private ActionFormControl _addReelFormControl;
        private ActionFormControl _addLineFormControl;
        private NotesFormControl _notesControl;
        private Button _saveButton;

        /// <summary>
        /// These overrides hand the cancel label, notes and photo controls to the base class, and
        /// each stays null until OnCreateView assigns it.
        /// </summary>
        protected override global::Android.Widget.TextView BackButton => _cancelButton;
        protected override NotesFormControl FormNotesFormControl => _notesControl;
        protected override AddPhotoControl FormPhotoControl => _addPhotoControl;

        private MvxInteractionHelper<TextInputAction> _requestRodComboNameInteraction;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is ignored; the layout inflated below becomes this fragment's view.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(2131427646, container, false);

            _cancelButton = view.FindViewById<TextView>(2131230966);
            _addPhotoControl = view.FindViewById<AddPhotoControl>(2131230970);
            _comboNameFormControl  = view.FindViewById<TextInputFormControl>(2131230965);
            _addRodFormControl = view.FindViewById<ActionFormControl>(2131230972);
            _addReelFormControl = view.FindViewById<ActionFormControl>(2131230971);
            _addLineFormControl = view.FindViewById<ActionFormControl>(2131230967);
            _notesControl = view.FindViewById<NotesFormControl>(2131230969);
            _saveButton = view.FindViewById<Button>(2131230968);

            return view;
        }

        public override void OnDestroyView()
        {
            // Before base teardown, nulls the interaction held by the helper so that it no longer
            // refers to the view model's interaction; if there is no helper or no interaction,
            // nothing is cleared.
            if (_requestRodComboNameInteraction?.Interaction != null)
            {
                _requestRodComboNameInteraction.Interaction = null;
            }

            base.OnDestroyView();
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // The combo-name interaction reaches the property below, whose setter routes requests
            // to OnTextRequested; a tap runs ComboNameSelectedCommand, and TwoWay writes edits
            // back to ComboName.
            BindingSet.Bind(this).For(v => v.RequestRodComboNameInteraction).To(vm => vm.RequestComboNameInteraction);
            BindingSet.Bind(_comboNameFormControl).For(nameof(TextInputFormControl.Click)).To(vm => vm.ComboNameSelectedCommand);
            BindingSet.Bind(_comboNameFormControl).For(v => v.ValueText).To(vm => vm.ComboName).TwoWay();
            // Each action row runs its add command on click and shows the name that the view model
            // reports for the chosen rod, reel or line.
            BindingSet.Bind(_addRodFormControl).For(nameof(ActionFormControl.Click)).To(vm => vm.AddRodCommand);
            BindingSet.Bind(_addRodFormControl).For(v => v.ValueText).To(vm => vm.RodName);
            BindingSet.Bind(_addReelFormControl).For(nameof(ActionFormControl.Click)).To(vm => vm.AddReelCommand);
            BindingSet.Bind(_addReelFormControl).For(v => v.ValueText).To(vm => vm.ReelName);
            BindingSet.Bind(_addLineFormControl).For(nameof(ActionFormControl.Click)).To(vm => vm.AddLineCommand);
            BindingSet.Bind(_addLineFormControl).For(v => v.ValueText).To(vm => vm.LineName);
            BindingSet.Bind(_saveButton).To(vm => vm.SaveCommand);

            return true;
        }

        public IMvxInteraction<TextInputAction> RequestRodComboNameInteraction
        {
            get => _requestRodComboNameInteraction?.Interaction;
            // Every assignment replaces the helper with a new one around the value.
            set =>
                _requestRodComboNameInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
