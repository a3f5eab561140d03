/*
 * Introduction page for this device that keeps the base header, body and "Learn How" button,
 * setting only black button text.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyeIntroductionViewModel : BaseIntroductionViewModel
    {
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
