using System.Drawing;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    /// <summary>
    /// One carousel page; TextColor is set by the carousel from the bundle rather than by the
    /// constructor.
    /// </summary>
    public class CarouselItemViewModel : MvxViewModel
    {
        public string ImageResource { get; set; }
        public string HeaderText { get; set; }
        public string BodyText { get; set; }
        public Color TextColor { get; set; }

        /// <summary>
        /// imageName may be left out for a page with no picture.
        /// </summary>
        public CarouselItemViewModel(string headerText, string bodyText, string imageName = null)
        {
            HeaderText = headerText;
            BodyText = bodyText;
            ImageResource = imageName;
        }
    }
}
