/*
 * Celebration screen with the call-to-action button hidden. Once the base ViewAppeared has run, it
 * waits 1500 ms, i.e. 1.5 seconds, and then advances itself with NavigateToNextPage.
 */
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Lightning
{
    public class LightningYouDidItViewModel : BaseCommandViewModel
    {
        public override string ProductImageName => "fist_bump";

        public override string CommandText => "BOOM!";

        public override string DetailsText => "You did it!";

        public override bool ShowCallToActionButton => false;

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            await Task.Delay(1500);

            await NavigateToNextPage();
        }
    }
}
