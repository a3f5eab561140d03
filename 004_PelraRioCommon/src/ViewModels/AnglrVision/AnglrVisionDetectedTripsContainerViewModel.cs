/*
 * Hosts the detected-trips flow and closes itself when that flow ends. It listens to navigation
 * events and closes either when any CloseModalHostHint presentation change is raised or when an
 * AnglrVisionDetectedTripsViewModel closes.
 */
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Navigation.EventArguments;
using PelraRio.Common.Models.Navigation.PresentationHints;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class AnglrVisionDetectedTripsContainerViewModel : ViewModelBase
    {
        public override Task Initialize()
        {
            // Both handlers are attached in Initialize, so the container reacts only after it has
            // been initialized.
            NavigationService.DidClose += NavigationService_AfterClose;
            NavigationService.DidChangePresentation += NavigationService_AfterChangePresentation;

            return base.Initialize();
        }
        
        private void NavigationService_AfterChangePresentation(object sender, ChangePresentationEventArgs e)
        {
            // Any CloseModalHostHint counts, whichever view model sent it, such as the one posted
            // by AnglrVisionDetectedTripsViewModel.CloseAsync.
            if (e.Hint is CloseModalHostHint)
            {
                NavigationService.Close(this);
            }
        }
        
        private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is AnglrVisionDetectedTripsViewModel)
            {
                NavigationService.DidClose -= NavigationService_AfterClose;
                
                NavigationService.Close(this);
            }
        }
    }
}
