/*
 * Names a challenge and the friend user ids to share it with.
 */
using System;
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Social
{
    public class ShareChallengeModel
    {
        public long ChallengeId { get; set; }

        public IEnumerable<Guid> Friends { get; set; }
    }
}
