/*
 * Host view model for onboarding that closes itself when the flow ends. Initialize subscribes to
 * two navigation events: a CloseModalHostHint presentation change, or the closing of a
 * VirtualRodSelectRodViewModel. Each handler removes itself before closing this host, so a later
 * event of the same kind does not close it a second time.
 */
using System.Threading.Tasks;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public class ProductOnboardingContainerViewModel : ViewModelBase
    {
        public override Task Initialize()
        {
            NavigationService.DidChangePresentation += NavigationService_AfterChangePresentation;
            NavigationService.DidClose += NavigationService_AfterClose;

            return base.Initialize();
        }

        void NavigationService_AfterClose(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is VirtualRodSelectRodViewModel)
            {
                NavigationService.DidClose -= NavigationService_AfterClose;
                NavigationService.Close(this);
            }
        }

        /// <summary>
        /// Matches the hint type that the onboarding pages' CloseAsync sends when their page queue
        /// is empty.
        /// </summary>
        private void NavigationService_AfterChangePresentation(object sender, MvvmCross.Navigation.EventArguments.ChangePresentationEventArgs e)
        {
            if (e.Hint is CloseModalHostHint)
            {
                NavigationService.DidChangePresentation -= NavigationService_AfterChangePresentation;
                NavigationService.Close(this);
            }
        }
    }
}
