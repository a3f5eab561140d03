namespace JalvoTro.Web.Api.Models.Trip
{
    /// <summary>
    /// Single cast within a trip; position is nullable, so a cast can be recorded without
    /// coordinates.
    /// </summary>
    public class CastModel : BaseModelSupportsSync<long>
    {
        public long TripId { get; set; }

        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }
        
        public long? MethodId { get; set; }

        /// <summary>
        /// Not nullable, so an omitted value reads as DateTimeOffset default.
        /// </summary>
        public System.DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// This is the member used to adapt model with zaldevan_vision cast debrief flows.
        /// Do not use this member for the app api functionality.
        /// </summary>
        public Models.UserGear.UserGearReference[] CurrentGear { get; set; }
    }
}
