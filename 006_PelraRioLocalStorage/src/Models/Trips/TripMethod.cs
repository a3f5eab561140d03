/*
 * TripMethods row recording a method used on a trip at a timestamp. MethodId matches the Methods
 * lookup that the baseline migration seeds with ids 1 to 4.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Trips
{
    [Table("TripMethods")]
    public class TripMethod : BaseSupportsFullSync<long>
    {
        // default/empty constructor needed for sqlite
        public TripMethod() { }

        [Indexed]
        public int TripId { get; set; }

        public int MethodId { get; set; }

        public long Timestamp { get; set; }

        public string TimestampDto { get; set; }        

        public override string ToString()
        {
            return "TripMethod | " + LastUpdatedDto;
        }
    }
}
