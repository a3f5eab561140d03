/*
 * User badge kept in UserBadges with full two-way sync. It holds type, brand, level, optional
 * trip, earned text and a seen flag.
 */
using System;
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    [Table("UserBadges")]
    public class UserBadge : BaseSupportsFullSync<long>
    {
        public int Type { get; set; }
        public int BrandId { get; set; }
        public int? TripId { get; set; }
        public string Earned { get; set; }
        public int Level { get; set; }
        public bool Seen { get; set; }
    }
}
