/*
 * Closes this container view model as soon as a CatchFishViewModel is closed anywhere in
 * navigation, by listening to the navigation service's close event from Initialize onward.
 */
using MvvmCross.Navigation.EventArguments;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.FishMode.CatchFish
{
    public class CatchFishContainerViewModel : ViewModelBase
    {
        public override Task Initialize()
        {
            NavigationService.DidClose += NavigationService_AfterClose;

            return base.Initialize();
        }

        private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is CatchFishViewModel fish)
            {
                // Unsubscribing before closing itself keeps later close events from reaching this
                // handler again.
                NavigationService.DidClose -= NavigationService_AfterClose;
                NavigationService.Close(this);
            }
        }
    }
}
