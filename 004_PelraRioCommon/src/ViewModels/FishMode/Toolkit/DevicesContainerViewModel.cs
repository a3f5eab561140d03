/*
 * Closes this container screen once its devices list closes. Initialize hooks the navigation
 * service's DidClose event, and the first DevicesViewModel close removes the handler and closes
 * the container.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class DevicesContainerViewModel : ViewModelBase
    {
        public override Task Initialize()
        {
            NavigationService.DidClose += NavigationService_AfterClose;

            return base.Initialize();
        }

        private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is DevicesViewModel)
            {
                // The handler is removed before closing, so later close events no longer reach it.
                NavigationService.DidClose -= NavigationService_AfterClose;

                NavigationService.Close(this);
            }
        }
    }
}
