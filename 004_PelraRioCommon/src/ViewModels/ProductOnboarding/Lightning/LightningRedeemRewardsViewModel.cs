/*
 * Sets up the rewards step of this kayak onboarding: texts, a Redeem button with white text, and
 * numbered instructions; it also implements IRewardsReturnsToKayaks. Redeem logs an event, then
 * shows a confirmation dialog, and the flow moves on only from that dialog's callback.
 */
using System.Drawing;
using System.Threading.Tasks;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Lightning
{
    public class LightningRedeemRewardsViewModel : BaseContentViewModel, IRewardsReturnsToKayaks
    {
        public override string HeaderText => "Congratulations!";
        public override string DetailsText => "Thanks for connecting your Lightning Kayak to Zaldevan. Enjoy some perks on us!";
        public override string CallToActionButtonText => "Redeem";
        public override Color CallToActionButtonTextColor => Color.White;
        /// <summary>
        /// The double newlines separate the three steps into their own paragraphs.
        /// </summary>
        public string RewardsInstructionsText => "1. Click redeem below\n\n2. Open email from Zaldevan\n\n3. Enjoy the rewards!";

        protected override Task NavigateToNextPage()
        {
            LoggingService.LogEvent("Lightning rewards redeemed");

            _acknowledgeInteraction.Raise(new AcknowledgeAction("Redeemed",
                "Please check the email you used to create an account on Zaldevan", () =>
                {
                    // The base call bypasses this override, which would otherwise log the event
                    // and raise the dialog again.
                    base.NavigateToNextPage();
                }));

            // Returns before the user acknowledges the dialog; navigation is deferred to the
            // callback.
            return Task.CompletedTask;
        }
    }
}
