/*
 * Shows a brief celebration screen with no button and advances on its own after it appears.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Wilderness
{
    public class WildernessYouDidItViewModel : BaseCommandViewModel
    {
        #region properties

        public override string ProductImageName => "fist_bump";
        public override string CommandText => "BOOM!";
        public override string DetailsText => "You did it!";

        public override bool ShowCallToActionButton => false;

        #endregion

        #region lifecycle

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // Holds the screen for 1500 ms before moving on automatically, since no call-to-action
            // button is shown.
            await Task.Delay(1500);
            await NavigateToNextPage();
        }

        #endregion
    }
}
