/*
 * Closes itself once a StartTripViewModel closes. Initialize subscribes to the navigation
 * service's DidClose event. When the handler sees a StartTripViewModel, it unsubscribes before
 * closing this container, so it acts only once.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class StartTripContainerViewModel : ViewModelBase
    {
        public override Task Initialize()
        {
            NavigationService.DidClose += NavigationService_AfterClose;

            return base.Initialize();
        }

        private void NavigationService_AfterClose(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is StartTripViewModel)
            {
                NavigationService.DidClose -= NavigationService_AfterClose;
                NavigationService.Close(this);
            }
        }
    }
}
