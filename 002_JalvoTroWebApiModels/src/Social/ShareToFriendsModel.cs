/*
 * Shares an existing permalink, with its page type, to a set of friend user ids.
 */
using JalvoTro.Shared.Enums;
using System;
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Social
{
    public class ShareToFriendsModel
    {
        public Guid PermalinkId { get; set; }

        public SharedPageTypeEnum ShareType { get; set; }

        public IEnumerable<Guid> Friends { get; set; }
    }
}
