/*
 * Clamps integers into a range, with nullable overloads substituting a default before clamping.
 */
using System;

namespace JalvoTro.Web.Api.Models.Extensions
{
    public static class IntExtensions
    {
        public static int GetBoundedValue(this int value, int min, int max)
        {
            // Max is applied before Min, so 15 with 0..10 gives 10, and if min exceeds max the
            // result is always max.
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Lower bound only: null with default 20 and min 1 gives 20.
        /// </summary>
        public static int GetBoundedValue(this int? value, int defaultValue, int min)
        {
            var val = value ?? defaultValue;
            return Math.Max(val, min);
        }

        public static int GetBoundedValue(this int? value, int defaultValue, int min, int max)
        {
            var val = value ?? defaultValue;
            return val.GetBoundedValue(min, max);
        }
    }
}
