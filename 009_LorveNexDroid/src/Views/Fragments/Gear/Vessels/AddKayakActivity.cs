/*
 * Builds the add-kayak form: OnCreate sets the layout, looks up each control and sets up the three
 * pickers, then SetupModelBindings ties the controls to AddKayakViewModel. Each picker binds its
 * item list, selection, shown text, clear command and a command for entering a custom value. The
 * year, HIN, paddles and PFD fields bind a tap command and their shown text. Each text-request
 * interaction the view model exposes is bound onto a property of this activity, whose setter wraps
 * it with OnTextRequested, so every text prompt goes through one handler. The bindings use the
 * control fields, so OnCreate must have found the views first.
 */
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Fragments.Gear.Vessels
{
    /// <summary>
    /// Form activity for a UserVessel. AddGearBaseActivity gets the view model type and the gear
    /// type, and the three overrides below hand it the back button, the notes control and the photo
    /// control.
    /// </summary>
    public class AddKayakActivity : AddGearBaseActivity<AddKayakViewModel, UserVessel>
    {
        private TextView _closeTextView;
        private TextView _titleTextView;
        private AddPhotoControl _photoControl;
        private PickerFormControl _brandPickerControl;
        private PickerFormControl _modelPickerControl;
        private PickerFormControl _manufacturerColorFormControl;
        private TextInputFormControl _yearTextControl;
        private TextInputFormControl _hinTextControl;
        private TextInputFormControl _paddlesTextControl;
        private TextInputFormControl _pfdTextControl;
        private NotesFormControl _modsFormControl;
        private Button _saveButton;

        /// <summary>
        /// All seven interaction helpers start as null, so each matching property getter returns
        /// null until a binding in SetupModelBindings has set it.
        /// </summary>
        private MvxInteractionHelper<TextInputAction> _requestPaddlesInteraction = null;
        private MvxInteractionHelper<TextInputAction> _requestPFDInteraction = null;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedManufacturerInteraction = null;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedVesselInteraction = null;
        private MvxInteractionHelper<TextInputAction> _requestYearInteraction = null;
        private MvxInteractionHelper<TextInputAction> _requestHinInteraction = null;
        private MvxInteractionHelper<TextInputAction> _requestUserDefinedManufacturerColor  = null;

        /// <summary>
        /// The close text view serves as the base class's back button, and the control in
        /// _modsFormControl serves as its form notes control.
        /// </summary>
        protected override TextView BackButton => _closeTextView;
        protected override NotesFormControl FormNotesFormControl => _modsFormControl;
        protected override AddPhotoControl FormPhotoControl => _photoControl;

        protected override void OnCreate(Bundle bundle)
        {
            // The base runs first, then the layout is set. FindViewById only finds views after
            // SetContentView, so every lookup below depends on this order.
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.fragment_add_kayak_gear);
            _closeTextView = FindViewById<TextView>(Resource.Id.add_kayak_closeButton);
            _titleTextView = FindViewById<TextView>(Resource.Id.addgear_manager_titleText);
            _photoControl = FindViewById<AddPhotoControl>(Resource.Id.photoControl);
            _brandPickerControl = FindViewById<PickerFormControl>(Resource.Id.addLure_manufacturerPicker);
            _modelPickerControl = FindViewById<PickerFormControl>(Resource.Id.addLure_vesselPicker);
            _manufacturerColorFormControl = FindViewById<PickerFormControl>(Resource.Id.addLure_manufacturerColorPicker);
            _yearTextControl = FindViewById<TextInputFormControl>(Resource.Id.addgear_manager_yearText);
            _hinTextControl = FindViewById<TextInputFormControl>(Resource.Id.addLure_hinInput);
            _paddlesTextControl = FindViewById<TextInputFormControl>(Resource.Id.addLure_paddlesInput);
            _pfdTextControl = FindViewById<TextInputFormControl>(Resource.Id.addLure_pfdInput);
            _modsFormControl = FindViewById<NotesFormControl>(Resource.Id.addLure_modNotesInput);
            _saveButton = FindViewById<Button>(Resource.Id.addgear_manager_saveButton);

            _photoControl.ScaleType = ImageScalingType.AspectFit;

            // Each picker gets the fragment manager and a function that gives the text shown for
            // an item. Brand and vessel items use Name, and the GearItem color list uses
            // ColorName. The custom option is routed through the CustomInputSelectedCommand
            // bindings below.
            _brandPickerControl.SetupPickerWithCustomOption<Brand>(SupportFragmentManager, item => item.Name);
            _modelPickerControl.SetupPickerWithCustomOption<Vessel>(SupportFragmentManager, item => item.Name);
            _manufacturerColorFormControl.SetupPickerWithCustomOption<GearItem>(SupportFragmentManager, item => item.ColorName);

            // The close label is drawn with the FontAwesome5-Solid font loaded from the app's
            // assets.
            _closeTextView.Typeface = Typeface.CreateFromAsset(Assets, "FontAwesome5-Solid.otf");
        }

        protected override bool SetupModelBindings()
        {
            // The base bindings are added first. This method then adds the form's own bindings to
            // the shared BindingSet and returns true.
            base.SetupModelBindings();

            #region Basic Binding Setup

            //binding Title
            var titleTextViewBinding = BindingSet.Bind(_titleTextView);
            titleTextViewBinding.To(vm => vm.Title);

            //manufacturer picker
            BindingSet.Bind(_brandPickerControl).For(p => p.ItemsSource).To(vm => vm.Manufacturers);
            // The selection is bound by the property name string rather than by an expression. The
            // picker's shown text is bound separately to SelectedManufacturerName, so the label
            // follows the view model rather than the selected item.
            BindingSet.Bind(_brandPickerControl).For(nameof(_brandPickerControl.SelectedItem)).To(vm => vm.SelectedBrand);
            // Choosing the custom option runs InputUserDefinedManufacturerCommand. The view
            // model's RequestUserDefinedManufacturer interaction is bound onto this activity just
            // below, so its text requests reach OnTextRequested.
            BindingSet.Bind(_brandPickerControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.InputUserDefinedManufacturerCommand);

            BindingSet.Bind(this).For(v => v.RequestUserDefinedManufacturerInteraction).To(vm => vm.RequestUserDefinedManufacturer);

            BindingSet.Bind(_brandPickerControl).For(v => v.ValueText).To(vm => vm.SelectedManufacturerName);
            // Clearing is left to the view model's ClearManufacturerCommand.
            BindingSet.Bind(_brandPickerControl).For(v => v.ClearCommand).To(vm => vm.ClearManufacturerCommand);

            //vessel picker
            BindingSet.Bind(_modelPickerControl).For(p => p.ItemsSource).To(vm => vm.Vessels);
            // The vessel picker follows the same pattern as the manufacturer picker, with
            // SelectedKayak and SelectedKayakName as its selection and shown text.
            BindingSet.Bind(_modelPickerControl).For(nameof(_modelPickerControl.SelectedItem)).To(vm => vm.SelectedKayak);
            BindingSet.Bind(_modelPickerControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.InputUserDefinedVesselCommand);

            BindingSet.Bind(this).For(v => v.RequestUserDefinedVesselInteraction).To(vm => vm.RequestUserDefinedVesselInteraction);

            BindingSet.Bind(_modelPickerControl).For(v => v.ValueText).To(vm => vm.SelectedKayakName);
            // The view model can disable the vessel picker through CanSelectVessel.
            BindingSet.Bind(_modelPickerControl).For(v => v.IsEnabled).To(vm => vm.CanSelectVessel);
            BindingSet.Bind(_modelPickerControl).For(v => v.ClearCommand).To(vm => vm.ClearLureCommand);

            // manufacturer color picker
            BindingSet.Bind(_manufacturerColorFormControl).For(p => p.ItemsSource).To(vm => vm.ManufacturerColors);
            BindingSet.Bind(_manufacturerColorFormControl).For(nameof(_manufacturerColorFormControl.SelectedItem)).To(vm => vm.SelectedManufacturerColor);
            BindingSet.Bind(_manufacturerColorFormControl).For(v => v.CustomInputSelectedCommand).To(vm => vm.InputUserDefinedManufacturerColorCommand);

            BindingSet.Bind(this).For(v => v.RequestUserDefinedManufacturerColor).To(vm => vm.RequestUserDefinedManufacturerColor);

            BindingSet.Bind(_manufacturerColorFormControl).For(v => v.ValueText).To(vm => vm.SelectedManufacturerColorName);
            // Like the vessel picker, the color picker is enabled only while
            // CanSelectManufacturerColor is true.
            BindingSet.Bind(_manufacturerColorFormControl).For(v => v.IsEnabled).To(vm => vm.CanSelectManufacturerColor);
            BindingSet.Bind(_manufacturerColorFormControl).For(v => v.ClearCommand).To(vm => vm.ClearManufacturerColorCommand);

            //year
            // Year, HIN, paddles and PFD fields are not typed into directly: a tap runs a command
            // that asks for text through the matching interaction.
            BindingSet.Bind(_yearTextControl).For("Click").To(vm => vm.SelectYearCommand);
            // The shown text tracks the view model's Year, so a value the view model stores after
            // the prompt appears here through this binding.
            BindingSet.Bind(_yearTextControl).For(v => v.ValueText).To(vm => vm.Year);

            // The view model's RequestYearInteraction is handed to this activity's
            // RequestYearInteraction property, whose setter wraps it with OnTextRequested.
            BindingSet.Bind(this).For(v => v.RequestYearInteraction).To(vm => vm.RequestYearInteraction);

            //hin
            BindingSet.Bind(_hinTextControl).For("Click").To(vm => vm.SelectHinCommand);
            BindingSet.Bind(_hinTextControl).For(v => v.ValueText).To(vm => vm.Hin);

            BindingSet.Bind(this).For(v => v.RequestHinInteraction).To(vm => vm.RequestHinInteraction);

            //paddles
            BindingSet.Bind(_paddlesTextControl).For("Click").To(vm => vm.PaddlesSelectedCommand);
            BindingSet.Bind(_paddlesTextControl).For(v => v.ValueText).To(vm => vm.Paddles);

            // The paddles request uses the same OnTextRequested path as the year and HIN requests.
            BindingSet.Bind(this).For(v => v.RequestPaddlesInteraction).To(vm => vm.RequestPaddlesInteraction);

            //pfd
            BindingSet.Bind(_pfdTextControl).For("Click").To(vm => vm.PFDSelectedCommand);
            BindingSet.Bind(_pfdTextControl).For(v => v.ValueText).To(vm => vm.PFD);

            // The view model property here is named RequestPFDTextInteraction, while the activity
            // property is RequestPFDInteraction. The names differ, but this binding pairs them.
            BindingSet.Bind(this).For(v => v.RequestPFDInteraction).To(vm => vm.RequestPFDTextInteraction);

            //savebutton
            var saveButtonBinding = BindingSet.Bind(_saveButton);
            // No target is named, so the button's default binding, which MvvmCross takes as Click,
            // runs SaveCommand.
            saveButtonBinding.To(vm => vm.SaveCommand);

            #endregion

            return true;
        }

        public IMvxInteraction<TextInputAction> RequestPaddlesInteraction
        {
            get => _requestPaddlesInteraction?.Interaction;
            // Each set builds a new helper from the incoming interaction and OnTextRequested,
            // replacing any earlier helper. The getter returns the wrapped interaction, or null if
            // none was set.
            set => _requestPaddlesInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestPFDInteraction
        {
            get => _requestPFDInteraction?.Interaction;
            // The wrapping is the same as in RequestPaddlesInteraction, so paddle and PFD prompts
            // share one handler.
            set => _requestPFDInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturerInteraction
        {
            get => _requestUserDefinedManufacturerInteraction?.Interaction;
            set => _requestUserDefinedManufacturerInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestUserDefinedVesselInteraction
        {
            get => _requestUserDefinedVesselInteraction?.Interaction;
            set => _requestUserDefinedVesselInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestYearInteraction
        {
            get => _requestYearInteraction?.Interaction;
            set => _requestYearInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestHinInteraction
        {
            get => _requestHinInteraction?.Interaction;
            set => _requestHinInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }

        public IMvxInteraction<TextInputAction> RequestUserDefinedManufacturerColor
        {
            get => _requestUserDefinedManufacturerColor?.Interaction;
            // The manufacturer color request is wrapped the same way, so all seven properties feed
            // the one OnTextRequested handler.
            set => _requestUserDefinedManufacturerColor = new MvxInteractionHelper<TextInputAction>(value, OnTextRequested);
        }
    }
}
