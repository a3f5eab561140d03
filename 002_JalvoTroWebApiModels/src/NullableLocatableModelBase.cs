/*
 * Base class whose property setters check and normalize optional coordinates. Because the backing
 * fields are private, derived models cannot store an out-of-range latitude or longitude.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public abstract class NullableLocatableModelBase
    {
        private decimal? _latitude;
        [Editable(true)]
        public decimal? Latitude
        {
            get { return _latitude; }
            set
            {
                // A null value clears the coordinate. Otherwise, a magnitude over 90 throws before
                // anything is stored. Accepted values are rounded to nine decimal places using the
                // default to-even rule, so 45.1234567895 becomes 45.123456790.
                if (value.HasValue)
                {
                    if (Math.Abs(value.Value) > 90)
                        throw new ArgumentOutOfRangeException($"Value {value} is too large for latitude.");

                    _latitude = Math.Round(value.Value, 9);
                }
                else
                    _latitude = null;
            }
        }


        private decimal? _longitude;
        [Editable(true)]
        public decimal? Longitude
        {
            get { return _longitude; }
            set
            {
                // Same rule with a limit of 180, so exactly 180 and -180 are still accepted.
                if (value.HasValue)
                {
                    if (Math.Abs(value.Value) > 180)
                        throw new ArgumentOutOfRangeException($"Value {value} is too large for longitude.");

                    _longitude = Math.Round(value.Value, 9);
                }
                else
                    _longitude = null;
            }
        }
    }
}
