/*
 * Provides a shared Android screen for adding a rod combo. Subclasses supply the back button,
 * notes control and photo control, and this base wires them to the view model. After the base view
 * setup, the photo control is styled as a circular outlined image. Its binding set links the back
 * click, notes text, placeholder and photo commands to view-model members.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Domain.UserGear;
using Android.Runtime;
using AndroidX.Fragment.App;
using LorveNex.Droid.Helpers;
using LorveNex.Droid.Views.Subviews.Controls;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using FormsControls = PelraRio.Forms.Controls;

namespace LorveNex.Droid.Views.Fragments.Gear.RodCombos {
    public abstract class AddRodComboBaseFragment<T, U> : FragmentBase<T> where T : AddRodComboBaseViewModel<U> where U : UserGear {
        #region UI
        protected abstract TextView BackButton { get; }

        protected abstract NotesFormControl FormNotesFormControl { get; }
        protected abstract AddPhotoControl FormPhotoControl { get; }
        protected void OnTextRequested(TextInputAction inputAction) {
            InteractionHelper.GetInputFromUser(Activity, Activity, inputAction);
        }
        #endregion

        #region LC
        /// <summary>
        /// FormPhotoControl is read right after the base call, so the subclass must already resolve
        /// it to a control here.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            FormPhotoControl.ScaleType = ImageScalingType.CircularOutlined;
        }

        public override void OnDestroyView() {
            base.OnDestroyView();
        }

        #endregion

        protected override bool SetupModelBindings() {
            base.SetupModelBindings();
            var set = BindingSet;

            set.Bind(BackButton).For("Click").To(vm => vm.CloseCommand);


            set.Bind(FormNotesFormControl.EditText).To(vm => vm.Notes);

            set.Bind(FormNotesFormControl)
                .For(v => v.PlaceholderText)
                .To(vm => vm.NotesPlaceholderText);

            // Two-way, so image changes made in the control are written back to the view model,
            // not only shown from it.
            set.Bind(FormPhotoControl).
                For(v => v.ImageData)
                .To(vm => vm.ImageData).TwoWay();
            
            set.Bind(FormPhotoControl).
                For(v => v.EditPhotoCommand)
                .To(vm => vm.AddPhotoCommand);
            
            set.Bind(FormPhotoControl).For(v => v.ViewPhotoCommand).To(v => v.OpenPhotoCommand);

            // Returns true after adding the bindings, ignoring the result of the base call.
            return true;
        }
    }
}
