/*
 * Listens for navigation closes from Initialize, and closes itself once an AddRodComboViewModel
 * has closed.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;

namespace PelraRio.Common.ViewModels.Gear.RodCombos
{
    public class AddRodComboContainerViewModel : ViewModelBase
    {
        public override Task Initialize()
        {
            NavigationService.DidClose += NavigationService_AfterClose;

            return base.Initialize();
        }

        private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is AddRodComboViewModel)
            {
                // Unsubscribing first means later closes elsewhere no longer reach this closing
                // container.
                NavigationService.DidClose -= NavigationService_AfterClose;
                NavigationService.Close(this);
            }
        }
    }
}
