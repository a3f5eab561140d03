/*
 * Closes itself as soon as a SelectGearViewModel closes, watching the DidClose event that it
 * subscribes to in Initialize.
 */
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using MvvmCross.Navigation.EventArguments;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Gear
{
    public class SelectGearContainerViewModel : ViewModelBase
    {
        public override Task Initialize()
        {
            NavigationService.DidClose += NavigationService_AfterClose;
            return base.Initialize();
        }

        void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            if(e.ViewModel is SelectGearViewModel)
            {
                // Unsubscribing before closing keeps the handler from running again for later
                // navigations.
                NavigationService.DidClose -= NavigationService_AfterClose;
                NavigationService.Close(this);
            }
        }
    }
}
