/*
 * Confirms that the virtual rod is paired and offers a Continue button. Before moving on, it shows
 * progress while all gear finishes syncing.
 */
using System.Drawing;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodPairedViewModel : BaseCommandViewModel
    {
        #region Overrides

        public override string ProductImageName => "vr_connected";
        public override string CommandText => "Boom!";
        public override string DetailsText => "Your virtual rod is now paired.\nNow learn how to gain insight on the water.";
        public override bool ShowCallToActionButton => true;
        public override bool ShowCloseButton => false;
        public override Color CallToActionButtonTextColor => Color.White;
        public override string CallToActionButtonText => "Continue";

        protected override async Task NavigateToNextPage()
        {
            // The progress indicator covers the wait for the gear sync and is hidden in the
            // finally block.
            InvokeShowProgress("Loading Rod Data", null);

            // If the sync throws, the progress indicator is still hidden and navigation does not
            // happen.
            try
            {
                await GearSyncStatusHelper.EnsureAllGearSynced();
            }
            finally
            {
                InvokeHideProgress();
            }

            // Navigation happens only after the gear sync has completed without throwing.
            await base.NavigateToNextPage();
        }

        #endregion
    }
}
