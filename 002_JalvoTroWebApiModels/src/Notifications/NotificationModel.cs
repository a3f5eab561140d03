/*
 * Base notification with id, optional entity id, timestamp, optional cleared time, type and source
 * user profile. The copy constructor lets each subclass be built from a plain NotificationModel.
 */
using System;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Profile;

namespace JalvoTro.Web.Api.Models.Notifications
{
    public class NotificationModel
    {
        public long Id { get; set; }

        public long? EntityId { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public DateTimeOffset? Cleared { get; set; }

        public NotificationTypeEnum Type { get; set; }

        public ProfileModel SourceUser { get; set; }

        public NotificationModel()
        {
        }

        /// <summary>
        /// Copies each field by hand, so a property added to this class must also be copied here or
        /// subclasses built this way lose it; a null argument throws NullReferenceException on the
        /// first read.
        /// </summary>
        public NotificationModel(NotificationModel notificationModel)
        {
            Id = notificationModel.Id;
            EntityId = notificationModel.EntityId;
            Timestamp = notificationModel.Timestamp;
            Cleared = notificationModel.Cleared;
            Type = notificationModel.Type;
            SourceUser = notificationModel.SourceUser;
        }
    }
}
