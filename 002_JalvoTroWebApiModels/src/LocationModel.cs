/*
 * Binds a JSON reply made of a status and a list of results, each with address parts, a formatted
 * address, a place id, types and a geometry. The geometry holds a location point plus bounds and
 * viewport boxes, each built from a northeast and a southwest corner. Corner and point types
 * derive from LocatableModelBase, whose setters check range and round, so every coordinate read
 * from JSON passes through them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace JalvoTro.Web.Api.Models
{
    public class LocationModel
    {
        [JsonProperty(PropertyName = "results")]
        public  List<Result> Results { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
    }

    public class AddressComponent
    {
        [JsonProperty(PropertyName ="long_name")]
        public string LongName { get; set; }
        [JsonProperty(PropertyName ="short_name")]
        public string ShortName { get; set; }
        [JsonProperty(PropertyName = "types")]
        public List<string> Types { get; set; }
    }

    public class Bounds
    {
        [JsonProperty(PropertyName = "northeast")]
        public Northeast NorthEast { get; set; }
        [JsonProperty(PropertyName = "southwest")]
        public Southwest SouthWest { get; set; }
    }

    public class Geometry
    {
        [JsonProperty(PropertyName = "bounds")]
        public Bounds Bounds { get; set; }
        [JsonProperty(PropertyName = "location")]
        public Location Location { get; set; }
        [JsonProperty(PropertyName = "location_type")]
        public string LocationType { get; set; }
        [JsonProperty(PropertyName = "viewport")]
        public Viewport ViewPort { get; set; }
    }

    public class Result
    {
        [JsonProperty(PropertyName = "address_components")]
        public List<AddressComponent> AddressComponents { get; set; }
        [JsonProperty(PropertyName = "formatted_address")]
        public string FormattedAddress { get; set; }
        [JsonProperty(PropertyName ="geometry")]
        public Geometry Geometry { get; set; }
        [JsonProperty(PropertyName ="place_id")]
        public string PlaceId { get; set; }
        [JsonProperty(PropertyName ="types")]
        public List<string> Types { get; set; }
    }

    /// <summary>
    /// Latitude and longitude go through checked setters; the base is abstract, so it is only
    /// created through subclasses that add JSON names.
    /// </summary>
    public abstract class LocatableModelBase
    {
        private decimal _latitude;
        private decimal _longitude;

        [Editable(true)]
        public virtual decimal Latitude
        {
            get { return _latitude; }
            set
            {
                // Math.Abs makes the check symmetric: -90 and 90 pass, 90.5 or -91 throws, and the
                // stored value stays as it was.
                if (Math.Abs(value) > 90)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Value {0} is too large for latitude.", value));
                }

                // Rounds to 9 decimal places with decimal's default round-to-even rule, so
                // 12.3456789012 is stored as 12.345678901.
                _latitude = Math.Round(value, 9);
            }
        }
        [Editable(true)]
        public virtual decimal Longitude
        {
            get { return _longitude; }
            set
            {
                // Same pattern with a 180 limit: -180 and 180 pass, 180.1 throws.
                if (Math.Abs(value) > 180)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Value {0} is too large for longitude.", value));
                }

                _longitude = Math.Round(value, 9);
            }
        }
    }

}
