/*
 * Splits a user's friend relations into the user's own entry, accepted friends, pending requests
 * in each direction and blocked users, all as FriendModel.
 */
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Friends
{
    public class FriendListModel
    {
        public FriendModel Me { get; set; }

        public IList<FriendModel> Friends { get; set; }

        public IList<FriendModel> IncomingRequests { get; set; }

        public IList<FriendModel> OutgoingRequests { get; set; }

        public IList<FriendModel> Blocked { get; set; }
    }
}
