/*
 * Adds styling and save wiring shared by tackle add forms. After creation it loads the back
 * button's font from a bundled asset and sets the photo control's scale type to AspectFill. It
 * also binds the save and save-and-copy buttons to their commands, with the save-and-copy button's
 * visibility driven by ShowSaveAndCopy. Subclasses supply the two buttons through abstract
 * properties.
 */
using Android.OS;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Domain.UserGear;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using MvvmCross.Base;
using AndroidViews = Android.Views;
using AndroidGraphics = Android.Graphics;
using Android.Widget;


namespace LorveNex.Droid.Views.Fragments.Gear.Tackle
{

    public abstract class AddTackleBaseActivity<T, U> : AddGearBaseActivity<T, U>
    where T : AddTackleBaseViewModel<U>
    where U : UserGear
    {
        protected abstract Button FormSaveButton { get; }
        protected abstract Button FormSaveAndCopyButton { get; }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            // OnPostCreate runs after the subclass's OnCreate, so BackButton and FormPhotoControl
            // already return the located controls here.
            base.OnPostCreate(savedInstanceState);

            BackButton.Typeface = AndroidGraphics.Typeface.CreateFromAsset(Assets, "FontAwesome5-Solid.otf");

            FormPhotoControl.ScaleType = PelraRio.Common.Models.Enums.ImageScalingType.AspectFill;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet
                .Bind(FormSaveButton)
                .To(vm => vm.SaveCommand);
            BindingSet
                .Bind(FormSaveAndCopyButton)
                .To(vm => vm.SaveAndCopyCommand);
            BindingSet
                .Bind(FormSaveAndCopyButton)
                .For("Visibility")
                .To(vm => vm.ShowSaveAndCopy)
                .WithConversion("Visibility");

            return true;
        }
    }
}
