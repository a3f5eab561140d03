/*
 * Celebration screen without a call-to-action button. After the base ViewAppeared runs, it waits
 * 1500 ms, i.e. 1.5 seconds, then calls NavigateToNextPage on its own.
 */
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.FenveTro
{
    public class TfYouDidItViewModel : BaseCommandViewModel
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
