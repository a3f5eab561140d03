/*
 * Shows the reward screen of kayak onboarding with fixed texts. Pressing the call-to-action logs
 * an event and advances only after the user acknowledges a confirmation dialog.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using System.Drawing;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Wilderness
{
    public class WildernessRedeemRewardsViewModel : BaseContentViewModel
    {
        #region properties
        public override string HeaderText => "Congratulations!";
        public override string DetailsText => "Thanks for connecting your Tideline Kayak to Zaldevan. Enjoy some perks on us!";
        public override string CallToActionButtonText => "Redeem";
        public override Color CallToActionButtonTextColor => Color.Black;
        public string RewardsInstructionsText => "1. Click redeem below\n\n2. Open email from Zaldevan\n\n3. Enjoy the rewards!";

        #endregion

        #region private helpers

        protected override Task NavigateToNextPage()
        {
            LoggingService.LogEvent("Tideline rewards redeemed");

            // Navigation is deferred into the dialog callback, so the returned task completes
            // before the page changes, and the base navigation task is not awaited.
            _acknowledgeInteraction.Raise(new AcknowledgeAction("Redeemed", "Please check the email you used to create an account on Zaldevan", () =>
            {
                base.NavigateToNextPage();
            }));

            return Task.CompletedTask;
        }

        #endregion
    }
}
