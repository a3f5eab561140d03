/*
 * Android screen for recording a caught fish, where the view model asks for input through
 * interactions and this fragment answers with native dialogs. Binding assigns each interaction
 * property, and its setter wraps the value in a helper tied to one handler. Weight, length and
 * notes open a text-input dialog and return the result through the request's Callback, with weight
 * and length parsed to decimal first. A photo-source request opens a Gallery/Camera dialog whose
 * choice goes to PhotoSourceSelectedCommand. Cancel and soft back close through the container
 * activity's view model when that activity hosts the fragment.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using FFImageLoading;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.Components;
using LorveNex.Droid.Views.Fragments.Catch;
using LorveNex.Droid.Views.Subviews.Controls;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using System;
using System.Globalization;

namespace LorveNex.Droid.Views.Fragments
{
    /// <summary>
    /// The fragment is shown in Resource.Id.container of the activity hosting
    /// CatchFishContainerViewModel, and it is not added to the back stack; the presenter launches
    /// that activity first if another one is current.
    /// </summary>
    [MvxFragmentPresentation(typeof(CatchFishContainerViewModel), Resource.Id.container, addToBackStack: false)]
    public class CatchFishFragment : FragmentBase<CatchFishViewModel>
    {
        private TextView _cancelTextView;
        private AddPhotoControl _addPhotoControl;

        /// <summary>
        /// One helper per view-model interaction; each is created or replaced by its property
        /// setter and cleared in OnDestroyView.
        /// </summary>
        private MvxInteractionHelper<CatchFishViewModel.RecordTheWeight> _interactionHelperWeight;
        private MvxInteractionHelper<CatchFishViewModel.RecordTheLength> _interactionHelperLength;
        private MvxInteractionHelper<CatchFishViewModel.RecordTheNotes> _interactionHelperNotes;

        private const int PickPhotoForResultId = 66;
        private const int TakePhotoForResultId = 94;
        private MvxInteractionHelper _presentPhotoSourceOptionsInteractionHelper;

        #region Properties
       
        public IMvxInteraction<CatchFishViewModel.RecordTheWeight> InteractionWeight
        {
            get => _interactionHelperWeight?.Interaction;
            // Every assignment from the binding builds a fresh helper around the new interaction,
            // routing its requests to OnCatchWeightRequested; the getter yields null until the
            // first assignment.
            set => _interactionHelperWeight = new MvxInteractionHelper<CatchFishViewModel.RecordTheWeight>(value, OnCatchWeightRequested);
        }

        public IMvxInteraction<CatchFishViewModel.RecordTheLength> InteractionLength
        {
            get => _interactionHelperLength?.Interaction;
            set => _interactionHelperLength = new MvxInteractionHelper<CatchFishViewModel.RecordTheLength>(value, OnCatchLengthRequested);
        }

        public IMvxInteraction<CatchFishViewModel.RecordTheNotes> InteractionNotes
        {
            get => _interactionHelperNotes?.Interaction;
            set => _interactionHelperNotes = new MvxInteractionHelper<CatchFishViewModel.RecordTheNotes>(value, OnCatchNotesRequested);
        }

        public IMvxInteraction PresentPhotoSourceOptionsInteraction
        {
            get => _presentPhotoSourceOptionsInteractionHelper?.Interaction;
            set => _presentPhotoSourceOptionsInteractionHelper = new MvxInteractionHelper(value, HandleChangeWaypointPhotoRequested);

        }
        #endregion

        /// <summary>
        /// Each helper that still holds an interaction has it set to null before the base teardown;
        /// helpers never created are skipped by the null-conditional checks.
        /// </summary>
        public override void OnDestroyView()
        {
            if (_presentPhotoSourceOptionsInteractionHelper?.Interaction != null)
                _presentPhotoSourceOptionsInteractionHelper.Interaction = null;

            if (_interactionHelperNotes?.Interaction != null)
                _interactionHelperNotes.Interaction = null;

            if (_interactionHelperLength?.Interaction != null)
                _interactionHelperLength.Interaction = null;

            if (_interactionHelperWeight?.Interaction != null)
                _interactionHelperWeight.Interaction = null;
            
            base.OnDestroyView();
        }

        /// <summary>
        /// The interaction bindings are one-way, so only the view model pushes values into the
        /// setters above; returning true reports that bindings were set up.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            var set = BindingSet;

            set.Bind(this).For(view => view.InteractionWeight).To(viewModel => viewModel.InteractionWeight).OneWay();
            set.Bind(this).For(view => view.InteractionLength).To(viewModel => viewModel.InteractionLength).OneWay();
            set.Bind(this).For(view => view.InteractionNotes).To(viewModel => viewModel.InteractionNotes).OneWay();

            set.Bind(this).For(view => view.PresentPhotoSourceOptionsInteraction).To(viewModel => viewModel.InteractionPresentPhotoSourceOptions).OneWay();

            // _addPhotoControl is assigned in OnCreateView, so these bindings depend on the view
            // having been inflated first.
            set.Bind(_addPhotoControl).For(v => v.EditPhotoCommand).To(vm => vm.CameraButtonTapCommand);
            set.Bind(_addPhotoControl).For(v => v.ViewPhotoCommand).To(vm => vm.OpenPhotoCommand);
            set.Bind(_addPhotoControl).For(v => v.ImageData).To(vm => vm.CatchPhoto);

            return true;
        }

        /// <summary>
        /// Unlike the cancel button, this runs only the container activity's CloseCommand when that
        /// activity is present, not the fragment's own.
        /// </summary>
        public override void OnSoftBackPressed()
        {
            if (Activity is CatchFishContainerActivity activity)
            {
                activity.ViewModel.CloseCommand.Execute();
            }
            else
            {
                ViewModel.CloseCommand.Execute();
            }
            
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base call's returned view is not used; the layout is inflated with bindings and
            // a null parent, and the result is what the fragment shows.
            var view = this.BindingInflate(Resource.Layout.fragment_catchfish, null);

            _cancelTextView = view.FindViewById<TextView>(Resource.Id.cancelText);

            _addPhotoControl = view.FindViewById<AddPhotoControl>(Resource.Id.addPhotoControl);
            // Square scaling makes the catch photo display as a square in the control.
            _addPhotoControl.ScaleType = PelraRio.Common.Models.Enums.ImageScalingType.Square;

            _cancelTextView.Click += (sender, e) =>
            {
                // Inside the container activity, cancel closes this view model first and then the
                // activity's view model; in any other activity only this view model is closed.
                if (Activity is CatchFishContainerActivity activity)
                {
                    ViewModel.CloseCommand.Execute();
                    activity.ViewModel.CloseCommand.Execute();
                }
                else
                {
                    ViewModel.CloseCommand.Execute();
                }

            };

            return view;
        }

        #region Interaction Methods
        private void OnCatchWeightRequested(CatchFishViewModel.RecordTheWeight recordTheWeight)
        {
            // The dialog uses a decimal number keyboard, and the entered text is converted by
            // ParseDecimalValue before the callback, so empty or unreadable input reaches the view
            // model as 0.
            InteractionHelper.GetInputFromUser(
                (Android.App.Activity)Activity,
                Context,
                recordTheWeight.Title,
                recordTheWeight.Message,
                recordTheWeight.Placeholder,
                null,
                "Save",
                Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.ClassNumber,
                text => recordTheWeight.Callback(ParseDecimalValue(text)),
                null);
        }

        private void OnCatchLengthRequested(CatchFishViewModel.RecordTheLength recordTheLength)
        {
            // Same flow as the weight prompt, with the parsed decimal handed to the length
            // request's callback.
            InteractionHelper.GetInputFromUser(
              (Android.App.Activity)Activity,
              Context,
              recordTheLength.Title,
              recordTheLength.Message,
              recordTheLength.Placeholder,
              null,
              "Save",
              Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.ClassNumber,
              text => recordTheLength.Callback(ParseDecimalValue(text)),
              null);
        }

        private void OnCatchNotesRequested(CatchFishViewModel.RecordTheNotes recordTheNotes)
        {
            // Notes use a plain text keyboard and pass the raw text straight to the callback
            // without conversion.
            InteractionHelper.GetInputFromUser(
                (Android.App.Activity)Activity,
                Context,
                recordTheNotes.Title,
                recordTheNotes.Message,
                recordTheNotes.Placeholder,
                null,
                "Save",
                Android.Text.InputTypes.ClassText,
                recordTheNotes.Callback,
                null);
        }

        private void HandleChangeWaypointPhotoRequested()
        {
            // The dialog is built with the CatchFishDialog style, and the activity is taken from
            // the fragment at the moment of the request.
            var log = new Android.App.AlertDialog.Builder(Activity, Resource.Style.CatchFishDialog);
            var alert = log.Create();
            alert.SetTitle("Catch Image");
            alert.SetMessage("How do you want to add a photo?");
            // SetButton fills the positive slot and SetButton2 the negative one; each handler
            // dismisses the dialog before sending its PhotoSource to the view model.
            alert.SetButton("Gallery", (c, ev) =>
            {
                alert.Dismiss();
                ViewModel.PhotoSourceSelectedCommand.Execute(PelraRio.Common.Models.Enums.PhotoSource.Gallery);
            });
            alert.SetButton2("Camera", (c, ev) =>
            {
                alert.Dismiss();
                ViewModel.PhotoSourceSelectedCommand.Execute(PelraRio.Common.Models.Enums.PhotoSource.Camera);
            }); //Button 2

            alert.Show();
        }

        /// <summary>
        /// Empty or unparsable text yields 0, since TryParse leaves the out value at its default on
        /// failure; a point is always read as the decimal separator, and other text falls back to
        /// the current culture.
        /// </summary>
        private decimal ParseDecimalValue(String text)
        {
            // Example: "12.5" parses invariantly as 12.5. "12,5" fails here because
            // NumberStyles.Float allows no group separators, so it is parsed again with the
            // current culture, giving 12.5 where the comma is the decimal separator.
            if (!Decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value))
                Decimal.TryParse(text, out value);
            return value;
        }

        #endregion
    }
}
