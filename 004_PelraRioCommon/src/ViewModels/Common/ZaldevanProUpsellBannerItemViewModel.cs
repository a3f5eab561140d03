using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Purchasing;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.Common
{
    /// <summary>
    /// Feed entry with no post behind it, inserted at the top of the All feed for users without a
    /// subscription.
    /// </summary>
    public class ZaldevanProUpsellBannerItemViewModel : FeedItemViewModel
    {
        public IMvxAsyncCommand OpenSellPageCommand => new MvxAsyncCommand(OpenSellPage);

        protected async Task OpenSellPage()
        {
            await NavigationService.Navigate<UpsellWebViewViewModel>();
        }

        /// <summary>
        /// The banner is no post, so it has no discussion to open.
        /// </summary>
        protected override Discussion.DiscussionParams CreateDiscussionParams() =>
            throw new System.NotSupportedException("The upsell banner has no discussion.");
    }
}
