/*
 * A notification about a feed item, adding the item's name, id and feed item type as a nested
 * ActivityInfo. The full constructor copies an existing NotificationModel's fields via the base
 * copy constructor, then attaches the activity.
 */
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.Notifications
{
    public class FeedItemNotificationModel : NotificationModel
    {
        public ActivityInfo Activity { get; set; }

        public FeedItemNotificationModel()
        {
        }

        public FeedItemNotificationModel(NotificationModel notificationModel, ActivityInfo activityInfo)
            : base(notificationModel)
        {
            Activity = activityInfo;
        }

        public class ActivityInfo
        {
            public string Name { get; set; }

            public long Id { get; set; }

            public FeedItemTypeEnum Type { get; set; }
        }
    }
}
