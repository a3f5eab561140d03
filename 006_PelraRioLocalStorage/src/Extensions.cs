using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace PelraRio.LocalStorage
{
    internal static class Extensions
    {
        /// <summary>
        /// Invariant culture keeps the text the same on every device; the three "fff" digits keep
        /// milliseconds, and "zzz" keeps the offset.
        /// </summary>
        public static string ToStringWithMs(this DateTimeOffset dateTime)
            => dateTime.ToString("MM/dd/yy H:mm:ss.fff zzz", CultureInfo.InvariantCulture);

        /// <summary>
        /// Always use this method when converting long ticks to a dto for a model. Never use the new DateTimeOffset(ticks, TimeSpan) constructor. It
        /// has been known to provide a time zone offset that is not what we had originally
        /// </summary>
        /// <param name="ticks"></param>
        /// <param name="dateTimeOffset"></param>
        /// <returns></returns>
        public static DateTimeOffset ToDtoWithOffsetFromDto(this long ticks, string dateTimeOffset)
        {
            // Only the offset is taken from the string. A null or unparseable string gives a zero
            // offset, and the ticks are still used unchanged as the clock time.
            var offset = DateTimeOffset.TryParse(dateTimeOffset, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dto)
                ? dto.Offset
                : TimeSpan.FromTicks(0);

            // Throws if the offset is not whole minutes, is outside ±14 hours, or moves the time
            // out of range.
            return new DateTimeOffset(ticks, offset);
        }

        /// <summary>
        /// Reads a text file embedded in the assembly; the name is relative to the assembly name,
        /// e.g. "Migrations.001_Baseline.sql".
        /// </summary>
        public static string GetEmbeddedResourceString(this Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream($"{assembly.GetName().Name}.{resourceName}"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
