/*
 * Celebration page with no button that moves on by itself about one and a half seconds after it
 * appears.
 */
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Alrevia
{
    public class AlreviaYouDidItViewModel : BaseCommandViewModel
    {
        public override string ProductImageName => "fist_bump";
        public override string CommandText => $"BOOM!";
        public override string DetailsText => $"You did it!";
        public override bool ShowCallToActionButton => false;
        
        public async override void ViewAppeared()
        {
            base.ViewAppeared();
            // The delay runs after the base handler, so the page stays on screen for 1500 ms
            // before the next queued page opens.
            await Task.Delay(1500);
            await NavigateToNextPage();
        }
    }
}
