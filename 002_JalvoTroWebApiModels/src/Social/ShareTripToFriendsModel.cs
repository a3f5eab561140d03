/*
 * Obsolete trip-only share, taking friends as strings rather than the Guid ids used elsewhere.
 */
using System;
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Social
{
    [System.Obsolete("Use generic ShareToFriends instead.")]
    public class ShareTripToFriendsModel
    {
        public long TripId { get; set; }

        public IEnumerable<string> Friends { get; set; }
    }
}
