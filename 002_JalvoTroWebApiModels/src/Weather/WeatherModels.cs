/*
 * Weather shapes. CurrentConditions extends the stored condition model, DataPoint and Forecast
 * hold one current reading and several hourly ones, and the request carries a Location with
 * optional water readings and a trip id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace JalvoTro.Web.Api.Models.Weather
{
    public class CurrentConditions : WeatherConditions.WeatherConditionModel
    {        
        public double? WindBearing { get; set; }
        /// <summary>
        /// This double-typed Moon hides the inherited MoonPhase? Moon. Code holding a
        /// WeatherConditionModel reference reads the enum, while code holding a CurrentConditions
        /// reference reads this number.
        /// </summary>
        public double? Moon { get; set; }
    }

    public class DataPoint
    {
        public DateTimeOffset Time { get; set; }
        public double? AirTemp { get; set; }
        public string Icon { get; set; }
        public string Summary { get; set; }
        public double? WindSpeed { get; set; }
        public double? WindBearing { get; set; }
        public double? MoonPhase { get; set; }
        public double? Pressure { get; set; }
        public double? Humidity { get; set; }
        public double? PrecipProbability { get; set; }
        public BarometricPressureTrend? BarometricPressureTrend { get; set; }
    }

    public class Forecast
    {
        public DataPoint Currently { get; set; }
        /// <summary>
        /// Hourly stays null until it is assigned.
        /// </summary>
        public DataPoint[] Hourly { get; set; }
    }

    /// <summary>
    /// A model to describe a generic location as
    /// both Latitude and Longitude for use in other
    /// model classes
    /// </summary>
    public class Location
    {
        /// <summary>
        /// The only constructor requires both coordinates, so a Location cannot be created without
        /// them. The properties can still be changed afterward.
        /// </summary>
        public Location(double lat, double lon)
        {
            Latitude = lat;
            Longitude = lon;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GetCurrentConditionsForLocationRequest
    {
        public Location Location { get; set; }
        public string UsgsSiteCode { get; set; }
        public decimal? WaterTemperature { get; set; }
        public decimal? WaterDepth { get; set; }
        public long? TripId { get; set; }
    }
}
