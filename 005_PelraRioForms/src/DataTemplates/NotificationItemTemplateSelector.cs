/*
 * Chooses a notification row layout: the two header flags take precedence, then the notification
 * type decides among the comment, bump, friend-request and trip templates. Every item must be a
 * NotificationItemViewModel and every type must be one of the five handled cases, otherwise
 * selection throws.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.ViewModels.Profile;
using System;
using Xamarin.Forms;

namespace PelraRio.Forms.DataTemplates
{
    public class NotificationItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FriendRequestItemTemplate { get; set; }
        public DataTemplate CommentNotificationItemTemplate { get; set; }
        public DataTemplate BumpNotificationItemTemplate { get; set; }
        public DataTemplate TripCompleteNotificationItemTemplate { get; set; }
        public DataTemplate TripSharedNotificationItemTemplate { get; set; }
        public DataTemplate NotificationActivitiesHeaderItemTemplate { get; set; }
        public DataTemplate NotificationFriendRequestHeaderItemTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // This is a direct cast, so any other type throws InvalidCastException here, and a
            // null item fails with NullReferenceException on the next line.
            var notification = (NotificationItemViewModel)item;
            // An item flagged as both header kinds is treated as the friend-request header.
            if (notification.IsFriendRequestHeader)
            {
                return NotificationFriendRequestHeaderItemTemplate;
            }
            else if (notification.IsActivityHeader)
            {
                return NotificationActivitiesHeaderItemTemplate;
            }
            else
            {
                switch (notification.NotificationType)
                {
                    case NotificationTypeEnum.FeedItemComment:
                        return CommentNotificationItemTemplate;
                    case NotificationTypeEnum.FeedItemBump:
                        return BumpNotificationItemTemplate;
                    case NotificationTypeEnum.FriendRequest:
                        return FriendRequestItemTemplate;
                    case NotificationTypeEnum.TripComplete:
                        return TripCompleteNotificationItemTemplate;
                    case NotificationTypeEnum.TripShared:
                        return TripCompleteNotificationItemTemplate;
                    default:
                        // Any other enum value throws instead of returning a null template.
                        throw new System.InvalidCastException();
                }
            }
        }
    }
}
