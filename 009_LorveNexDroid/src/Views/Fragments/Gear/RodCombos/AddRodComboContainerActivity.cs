/*
 * Hosts the rod-combo flow in an activity and sends the back press to a view-model close command
 * instead of the default back handling.
 */
using Android.OS;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Common.ViewModels;
using System.Linq;
using AndroidX.Fragment.App;

namespace LorveNex.Droid.Views.Fragments.Gear.RodCombos
{
    public class AddRodComboContainerActivity : ActivityBase<AddRodComboContainerViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(2131427371);
        }

        public override void OnBackPressed()
        {
            // With any fragment present, the first one in the manager's list has its view model's
            // CloseCommand run; otherwise the activity's own view model closes.
            if (SupportFragmentManager.Fragments.Any())
            {
                var fragment = SupportFragmentManager.Fragments.First() as MvvmCross.Platforms.Android.Views.Fragments.MvxFragment;
                (fragment.ViewModel as ViewModelBase).CloseCommand.Execute();
            }
            else
            {
                ViewModel.CloseCommand.Execute();
            }
        }
    }
}
