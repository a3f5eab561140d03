/*
 * Obsolete subclass; the inherited constructor sets Type to "NotificationFriendRequest".
 */
using System;

namespace JalvoTro.Web.Api.Models.Profile.Notifications
{
    [System.Obsolete("Use JalvoTro.Web.Api.Models.Notifications instead")]
    public class NotificationFriendRequest : Notification
    {
    }
}
