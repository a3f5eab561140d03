/*
 * Virtual-rod version of the empty gear change step; it only makes the call-to-action button text
 * white.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodEmptyGearChangeViewModel : BaseEmptyGearChangeViewModel
    {
        #region Overrides

        public override Color CallToActionButtonTextColor => Color.White;

        #endregion
    }
}
