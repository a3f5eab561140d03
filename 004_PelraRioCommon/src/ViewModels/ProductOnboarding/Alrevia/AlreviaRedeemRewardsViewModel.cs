/*
 * Reward page that logs a monetized event when Redeem is pressed. It then shows an acknowledgement
 * telling the user to check their email before the flow moves on.
 */
using System.Drawing;
using System.Threading.Tasks;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Alrevia
{
    public class AlreviaRedeemRewardsViewModel : BaseContentViewModel
    {
        public override string HeaderText => "Congratulations!";
        public override string DetailsText => "Thanks for connecting your Alrevia Gear to Zaldevan. Enjoy some perks on us!";
        public string RewardsInstructionsText => "1. Click redeem below\n\n2. Open email from Zaldevan\n\n3. Enjoy the rewards!";
        public override string CallToActionButtonText => "Redeem";
        public override Color CallToActionButtonTextColor => Color.Black;

        protected override Task NavigateToNextPage()
        {
            LoggingService.LogEvent($"Alrevia rewards redeemed", isMonetized: true);
            
            // Navigation waits until the user dismisses the acknowledgement, because only its
            // callback calls the base method that dequeues the next page. The override itself
            // returns a completed task straight away.
            _acknowledgeInteraction.Raise(new AcknowledgeAction("Redeemed", "Please check the email you used to create an account on Zaldevan", () => {
                base.NavigateToNextPage();
            }));
            
            return Task.CompletedTask;
        }
    }
}
