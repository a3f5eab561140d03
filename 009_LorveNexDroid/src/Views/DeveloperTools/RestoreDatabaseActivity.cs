/*
 * Displays the restore-database screen, whose only wiring is its back button bound to the view
 * model's close command.
 */
using Android.App;
using Android.Graphics;
using Android.Widget;
using PelraRio.Common.ViewModels.DeveloperTools;
using MvvmCross.Binding.BindingContext;

namespace LorveNex.Droid.Views.DeveloperTools
{
    [Activity]
    public class RestoreDatabaseActivity : ActivityBase<RestoreDatabaseViewModel>
    {
        private ImageButton _backButton;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityRestoreDatabase);
            // The layout must be set first; before that this lookup finds no button and the
            // binding below has nothing to attach to.
            _backButton = FindViewById<ImageButton>(Resource.Id.backButton);

            var bindingSet = this.CreateBindingSet<RestoreDatabaseActivity, RestoreDatabaseViewModel>();
            bindingSet.Bind(_backButton).To(vm => vm.CloseCommand);
            bindingSet.Apply();
        }
    }
}
