/*
 * Holds a latitude and a longitude and checks each one when it is assigned. A magnitude over 90 or
 * 180 throws ArgumentOutOfRangeException, and accepted values are rounded to nine decimal places.
 * The constructor assigns through the properties, so construction validates too.
 */
namespace JalvoTro.Shared.Dtos
{
    public class GeoCoordinate
    {
        private double _latitude;
        private double _longitude;

        public GeoCoordinate(double lat, double lon)
        {
            Latitude = lat;
            Longitude = lon;
        }

        public const decimal MaxLong = 180;
        public const decimal MaxLat = 90;


        public double Latitude
        {
            get => _latitude;
            set
            {
                if (System.Math.Abs(value) > 90d)
                {
                    throw new System.ArgumentOutOfRangeException($"Value {value} is too large for latitude.");
                }
                // At nine places, 45.1234567891 is stored as 45.123456789.
                _latitude = System.Math.Round(value, 9);
            }
        }

        public double Longitude
        {
            get => _longitude;
            set
            {
                // Exactly 180 or -180 passes; only larger magnitudes throw.
                if (System.Math.Abs(value) > 180d)
                {
                    throw new System.ArgumentOutOfRangeException($"Value {value} is too large for longitude.");
                }
                _longitude = System.Math.Round(value, 9);

            }
        }
    }
}
