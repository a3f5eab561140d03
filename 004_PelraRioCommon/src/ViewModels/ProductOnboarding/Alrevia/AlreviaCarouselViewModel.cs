/*
 * Fills the shared carousel with this brand's two pages and makes the next button's text black.
 * The first page has no image and the second names a product image.
 */
using System.Drawing;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Alrevia
{
    public class AlreviaCarouselViewModel : BaseCarouselViewModel
    {
        public AlreviaCarouselViewModel(Services.Data.Gear.BrandDataService brandDataService) : base(brandDataService)
        {
        }

        public override Color NextCommandTextColor => Color.Black;

        public override Task Initialize()
        {
            // The pages must be in place before base.Initialize runs, because that call walks
            // CarouselItems to copy the content text color onto each page. Items added afterwards
            // would keep the default color.
            SetupPageItems();
            
            return base.Initialize();
        }

        private void SetupPageItems()
        {
            CarouselItems.ReplaceWith(new []{
                new CarouselItemViewModel(
                    "Hey there, Alrevia owner!",
                    $"Alrevia & Zaldevan have teamed up to make your fishing adventures <b>the best</b> they possibly can be.",
                    null
                ),
                new CarouselItemViewModel(
                    "You've logged your Alrevia gear",
                    "Hit next to claim your reward!",
                    "alrevia_product"
                )
            });
        }
    }
}
