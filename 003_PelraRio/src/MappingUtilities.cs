/*
 * Geographic helpers: great-circle distance in kilometres, miles or nautical miles, parsing a
 * typed coordinate pair, flagging breaks between consecutive path points, and offsetting a point
 * by a distance and angle. The decimal Distance overload converts to double, delegates to the
 * double overload and clamps results that will not fit back into a decimal. HasGap builds on the
 * distance in miles.
 */
using System;
using PelraRio.Domain;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;

namespace PelraRio
{
    public static class MappingUtilities
	{
		/// <summary>
		/// Two signed numbers separated by commas and/or whitespace, such as "45.5, -122.6" or
		/// "45.5 -122.6". A trailing point, as in "45.", does not match.
		/// </summary>
		public const string CoordsRegex = @"^(?<lat>[+-]?\d+(\.?\d+)?)[\s,]+(?<lon>[+-]?\d+(\.?\d+)?)$";

		public enum DistanceUnits { Kilometers, Miles, NauticalMiles };

		public static decimal Distance(
			decimal lat1, decimal lon1,
			decimal lat2, decimal lon2,
			DistanceUnits unit)
		{
			var distance = 0.0d;

			try
			{
				distance = Distance((double)lat1, (double)lon1, (double)lat2, (double)lon2, unit);
				return (decimal)distance;
			}
			catch (Exception)
			{
				// Reached when the double result cannot convert to decimal. Because distance
				// already holds that result, values under 1 become 0 and the rest clamp to the
				// decimal limits by sign.
				if(Math.Abs(distance) < 1)
					return 0m;

				if(distance < 0)
					return decimal.MinValue;

				return decimal.MaxValue;
			}
		}

		public static double Distance(
			double lat1, double lon1,
			double lat2, double lon2,
			DistanceUnits unit)
		{
			if (Math.Abs(lat1 - lat2) < 0.0000000001 && Math.Abs(lon1 - lon2) < 0.0000000001)
			{
				return 0;
			}

			try
			{
				var theta = lon1 - lon2;
				var dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
				// Rounding can push the cosine just outside [-1, 1], where Acos gives NaN, so the
				// value is clamped first.
				dist = Math.Acos(Math.Max(-1.0, Math.Min(1.0, dist)));
				dist = rad2deg(dist);
				// Degrees times 60 gives minutes of arc, which are nautical miles, and 1.1515
				// turns those into statute miles. For example, 1 degree along a meridian gives
				// 69.09 miles, or 111.19 km.
				dist = dist * 60.0 * 1.1515;

				switch (unit)
				{
					case DistanceUnits.Kilometers:
						{
							return dist * 1.609344;
						}
					case DistanceUnits.NauticalMiles:
						{
							return dist * 0.8684;
						}
					case DistanceUnits.Miles:
						{
							return dist;
						}
					default:
						{
							throw new ArgumentOutOfRangeException(nameof(unit));
						}
				}
			}
			catch (Exception ex)
			{
				string extraDetails = $"{nameof(MappingUtilities)} : Distance | Failed to calculate current trip distance!";
				LoggingService.LogException(ex, extraDetails);
				return 0;
			}
		}

		private static double deg2rad(double deg)
		{
			return (deg * Math.PI / 180.0);
		}

		private static double rad2deg(double rad)
		{
			return (rad / Math.PI * 180.0);
		}

		private static readonly Regex _coordsRegex = new Regex(
			CoordsRegex,
			RegexOptions.None,
			TimeSpan.FromSeconds(1));

		public static bool TryParseCoords(string coordsString, out (decimal latitude, decimal longitude) coordinates)
		{
			// Coordinates stay (0, 0) on every false return, including a regex timeout or a number
			// too large for decimal.
			coordinates = (0, 0);
			if(string.IsNullOrWhiteSpace(coordsString))
				return false;

			try
			{
				var match = _coordsRegex.Match(coordsString);
				if(!match.Success)
					return false;

				coordinates = (decimal.Parse(match.Groups["lat"].Value, CultureInfo.InvariantCulture), decimal.Parse(match.Groups["lon"].Value, CultureInfo.InvariantCulture));
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool HasGap(PathPoint first, PathPoint second)
		{
			var MinimumMaxSpeedFeet = 15d;
			// The unit calculated doesn't much matter as we're just using it for comparisons -
			// but convert to miles because why not
			double distance = (double)Distance(first.Latitude, first.Longitude, second.Latitude, second.Longitude, DistanceUnits.Miles);
			// Points under 15 feet apart (15/5280 ≈ 0.0028 miles) never count as a gap, whatever
			// their timing.
			if(distance < (MinimumMaxSpeedFeet / 5280))
				return false;

			const double MaxSpeedMilesPerSecond = 150d / 3600;
			// 150 mph is about 0.0417 miles per second, so 1 mile covered in 10 seconds gives 0.1
			// and counts as noise. Equal timestamps give infinity, which also counts.
			var speed = distance / (second.Timestamp - first.Timestamp).TotalSeconds;
			var isNoisy = speed > MaxSpeedMilesPerSecond;
			if(isNoisy)
				return true;

			// If the next point is more than X amount of time since the previous
			// point, then
			// there is a gap.
			var isGap = second.Timestamp - first.Timestamp > TimeSpan.FromMinutes(15);
			if(isGap)
				return true;

			return false;
		}

		/// <summary>
		/// Flat approximation using the 6378137 m equatorial radius, with distance in metres and
		/// angle in radians from east. Longitude shifts are widened by 1/cos(latitude). For
		/// example, 1000 m at π/2 adds about 0.00898° of latitude.
		/// </summary>
		public static (double Latitude, double Longitude) TranslateCoordinate(
			double originLatitude, double originLongitude,
			double distance, double angle)
		{
			// this is mostly derived from https://en.wikipedia.org/wiki/Earth_radius

			var y = distance * Math.Sin(angle);
			var x = distance * Math.Cos(angle);

			var lat = originLatitude + (180 / Math.PI) * y / 6378137;
			var lon = originLongitude + (180 / Math.PI) * (x / 6378137) / Math.Cos(originLatitude * Math.PI / 180);

			return (lat, lon);
		}
	}
}
