/*
 * A badge a user earned: its type, brand, level, optional trip, the time it was earned, and
 * whether it has been seen.
 */
using JalvoTro.Shared.Badges;
using System;

namespace JalvoTro.Web.Api.Models
{
    public class UserBadgeModel : BaseModelSupportsSync<long>
    {
        public BadgeType Type { get; set; }
        public int BrandId { get; set; }
        public int? TripId { get; set; }
        public DateTimeOffset Earned { get; set; }
        public int Level { get; set; }
        public bool Seen { get; set; }


    }
}
