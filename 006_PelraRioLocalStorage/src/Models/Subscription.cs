/*
 * One Subscriptions row with a byte level, an optional numeric expiration stamp and an
 * auto-increment key.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    [Table("Subscriptions")]
    public class Subscription
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        public byte SubscriptionLevel { get; set; }

        public long? ExpirationDate { get; set; }
    }
}
