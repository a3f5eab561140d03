/*
 * Corner and point types for the location reply. Each overrides latitude and longitude only to
 * attach the lat and lng JSON names, delegating to the base so the range check and rounding still
 * run. Northeast and Southwest serve Bounds, Location serves Geometry, and Northeast2 and
 * Southwest2 serve Viewport.
 */
using Newtonsoft.Json;

namespace JalvoTro.Web.Api.Models
{
    public class Northeast : LocatableModelBase
    {
        [JsonProperty(PropertyName = "lat")]
        public override decimal Latitude { get => base.Latitude; set => base.Latitude = value; }
        [JsonProperty(PropertyName = "lng")]
        public override decimal Longitude { get => base.Longitude; set => base.Longitude = value; }   
    }

    public class Southwest : LocatableModelBase
    {
        [JsonProperty(PropertyName = "lat")]
        public override decimal Latitude { get => base.Latitude; set => base.Latitude = value; }
        [JsonProperty(PropertyName = "lng")]
        public override decimal Longitude { get => base.Longitude; set => base.Longitude = value; }
    }

    public class Location : LocatableModelBase
    {
        [JsonProperty(PropertyName = "lat")]
        public override decimal Latitude { get => base.Latitude; set => base.Latitude = value; }
        [JsonProperty(PropertyName = "lng")]
        public override decimal Longitude { get => base.Longitude; set => base.Longitude = value; }
    }

    public class Northeast2 : LocatableModelBase
    {
        [JsonProperty(PropertyName = "lat")]
        public override decimal Latitude { get => base.Latitude; set => base.Latitude = value; }
        [JsonProperty(PropertyName = "lng")]
        public override decimal Longitude { get => base.Longitude; set => base.Longitude = value; }
    }

    public class Southwest2 : LocatableModelBase
    {
        [JsonProperty(PropertyName = "lat")]
        public override decimal Latitude { get => base.Latitude; set => base.Latitude = value; }
        [JsonProperty(PropertyName = "lng")]
        public override decimal Longitude { get => base.Longitude; set => base.Longitude = value; }
    }

    public class Viewport
    {
        /// <summary>
        /// Viewport uses the numbered corner types, which behave the same as the unnumbered ones.
        /// </summary>
        [JsonProperty(PropertyName = "northeast")]
        public Northeast2 NorthEast { get; set; }
        [JsonProperty(PropertyName = "southwest")]
        public Southwest2 SouthWest { get; set; }
    }
}
