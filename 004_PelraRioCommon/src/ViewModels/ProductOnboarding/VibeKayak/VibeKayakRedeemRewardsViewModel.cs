/*
 * Sets up the rewards step for this kayak: texts, a Redeem button with black text, and numbered
 * instructions; it also implements IRewardsReturnsToKayaks. Redeem logs an event and shows a
 * confirmation dialog, and the flow only advances when that dialog is acknowledged.
 */
using System.Drawing;
using System.Threading.Tasks;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak
{
    public class VibeKayakRedeemRewardsViewModel : BaseContentViewModel, IRewardsReturnsToKayaks
    {
        public override string HeaderText => "Congratulations!";
        public override string DetailsText => "Thanks for connecting your Vibe Kayak to Zaldevan. Enjoy some perks on us!";
        public override string CallToActionButtonText => "Redeem";
        public override Color CallToActionButtonTextColor => Color.Black;
        /// <summary>
        /// Double newlines give each of the three steps its own paragraph.
        /// </summary>
        public string RewardsInstructionsText => "1. Click redeem below\n\n2. Open email from Zaldevan\n\n3. Enjoy the rewards!";

        protected override Task NavigateToNextPage()
        {
            LoggingService.LogEvent("Vibe rewards redeemed");

            _acknowledgeInteraction.Raise(new AcknowledgeAction("Redeemed",
                "Please check the email you used to create an account on Zaldevan", () =>
                {
                    // The base call skips this override, which would otherwise log the event and
                    // raise the dialog a second time.
                    base.NavigateToNextPage();
                }));

            // Finishes immediately; the actual navigation waits for the dialog's callback.
            return Task.CompletedTask;
        }
    }
}
