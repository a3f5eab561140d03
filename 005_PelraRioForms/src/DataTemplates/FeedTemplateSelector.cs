/*
 * Picks the feed row layout from the runtime type of each item. It uses four template properties
 * that are set by whoever declares the selector.
 */
using PelraRio.Common.ViewModels.Common;
using Xamarin.Forms;

namespace PelraRio.Forms.DataTemplates
{
    public class FeedTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TripFeedItemTemplate { get; set; }
        public DataTemplate ChallengesFeedTemplate { get; set; }
        public DataTemplate BadgesEarnedFeedTemplate { get; set; }
        public DataTemplate ZaldevanProUpsellBannerTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Checks run in order and the first matching type wins. An item of any other type, or
            // null, gets a null template, and so does a matching type whose property was never
            // set.
            if (item is TripFeedItemViewModel)
                return TripFeedItemTemplate;
            else if (item is ChallengesFeedItemViewModel)
                return ChallengesFeedTemplate;
            else if (item is BadgeEarnedFeedItemViewModel)
                return BadgesEarnedFeedTemplate;
            else if (item is ZaldevanProUpsellBannerItemViewModel)
                return ZaldevanProUpsellBannerTemplate;
            else
                return null;
        }
    }
}
