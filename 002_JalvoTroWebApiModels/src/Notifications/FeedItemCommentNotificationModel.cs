/*
 * A comment notification: the base notification fields and activity info are copied through the
 * parent constructors, then the comment text is added.
 */
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.Notifications
{
    public class FeedItemCommentNotificationModel : FeedItemNotificationModel
    {
        public string Comment { get; set; }

        public FeedItemCommentNotificationModel()
        {
        }

        public FeedItemCommentNotificationModel(NotificationModel notificationModel, ActivityInfo activityInfo, string comment)
            : base(notificationModel, activityInfo)
        {
            Comment = comment;
        }
    }
}
