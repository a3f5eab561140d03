/*
 * Provides the shared base for Android activities that add a piece of gear, where the view model
 * derives from AddGearBaseViewModel. Subclasses supply the back button, notes control and photo
 * control. SetupModelBindings binds them to the view model's notes, placeholder text, image data
 * and commands. A gear-load-error interaction from the view model is bound to a property whose
 * setter wraps it, so each request shows a message. Both the back button and the hardware back key
 * run CloseCommand.
 */
using Android.OS;
using Android.Content.PM;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Domain.UserGear;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.Views.Fragments;
using LorveNex.Droid.Views.Subviews.Controls;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using Android.Widget;
using PelraRio.Common.Models.Interaction;
using MvvmCross.Commands;
using Android.Text;
using PelraRio.Common.ViewModels;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    public abstract class AddGearBaseActivity<T, U> : ActivityBase<T>
        where T : AddGearBaseViewModel<U>
        where U : UserGear
    {
        private const int PickPhotoForResultId = 66;
        private const int TakePhotoForResultId = 94;

        /// <summary>
        /// Stays null until the binding assigns the interaction, so the getter returns null before
        /// then.
        /// </summary>
        private MvxInteractionHelper<AcknowledgeAction> _acknowledgeGearLoadErrorInteractionHelper;

        public IMvxInteraction<AcknowledgeAction> AcknowledgeGearLoadErrorInteractionHelper
        {
            get => _acknowledgeGearLoadErrorInteractionHelper?.Interaction;
            // Every assignment from the binding builds a new helper, which calls OnGearLoadError
            // for each request the view model raises.
            set => _acknowledgeGearLoadErrorInteractionHelper = new MvxInteractionHelper<AcknowledgeAction>(value, OnGearLoadError);
        }

        /// <summary>
        /// These must return live controls by the time SetupModelBindings runs, because the
        /// bindings dereference them directly, for example FormNotesFormControl.EditText.
        /// </summary>
        protected abstract TextView BackButton { get; }
        protected abstract NotesFormControl FormNotesFormControl { get; }
        protected abstract AddPhotoControl FormPhotoControl { get; }

        private void OnGearLoadError(AcknowledgeAction action)
        {
            ShowMessage(action.Title, action.Message, action.Callback);
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();
            
            BindingSet.Bind(BackButton).For("Click").To(vm => vm.CloseCommand);

            BindingSet.Bind(FormNotesFormControl.EditText).To(vm => vm.Notes);
            BindingSet.Bind(FormNotesFormControl).For(v => v.PlaceholderText).To(vm => vm.NotesPlaceholderText);
            
            // TwoWay makes photos picked or changed in the control flow back into the view model's
            // ImageData, not just display it.
            BindingSet.Bind(FormPhotoControl).For(v => v.ImageData).To(vm => vm.ImageData).TwoWay();
            BindingSet.Bind(FormPhotoControl).For(v => v.EditPhotoCommand).To(vm => vm.AddPhotoCommand);
            BindingSet.Bind(FormPhotoControl).For(v => v.ViewPhotoCommand).To(vm => vm.OpenPhotoCommand);

            BindingSet.Bind(this).For(v => v.AcknowledgeGearLoadErrorInteractionHelper)
                .To(vm => vm.AcknowledgeGearLoadErrorInteraction);
            return true;
        }

        /// <summary>
        /// Turns a view-model text request into a native input dialog. The shared input type is
        /// mapped to Android input flags. Only the Multiline format changes them, by OR-ing in
        /// TextFlagMultiLine. Every other format keeps the mapped type.
        /// </summary>
        protected void OnTextRequested(TextInputAction inputAction)
        {
            var inputType = inputAction.InputType.ToNativeInputType();

            switch (inputAction.TextFormat)
            {
                case TextFormat.Multiline:
                    inputType = inputType | InputTypes.TextFlagMultiLine;
                    break;
            }
            
            // The confirm button label is fixed to "Save" whatever the request says.
            InteractionHelper.GetInputFromUser(this, this, inputAction.Title, inputAction.Message,
                inputAction.Placeholder, inputAction.PrefilledText, "Save", inputType, 
                inputAction.Callback, inputAction.Cancelled, inputAction.TextFormat);
        }

        /// <summary>
        /// Routes the back key through CloseCommand instead of the default finish, so the view
        /// model decides how the screen closes.
        /// </summary>
        public override void OnBackPressed() => ViewModel.CloseCommand.Execute();
    }
}
