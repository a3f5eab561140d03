/*
 * Concrete, purchasable catalog item with a UPC, colors, price and a parent GearFamily. Attributes
 * that depend on the kind of gear are kept as string key/value pairs. The PropVal extensions look
 * up one key in those pairs and optionally parse the value. SpecificLine, SpecificReel and
 * SpecificRod read their attributes through these extensions. The copy constructor lets a loaded
 * GearItem become a derived type such as Combo.
 */
using JalvoTro.Shared;
using System;
using System.Linq;

namespace PelraRio.Domain.Gear
{
    // properties are all strings, so we want to store them as open-ended key-values at this level
    public class GearItemProperty
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public static class GearItemExtensions {
        /// <summary>
        /// Returns null when no pair has the key. SingleOrDefault throws InvalidOperationException
        /// if two pairs share the key, and ArgumentNullException if the sequence itself is null.
        /// </summary>
        public static string PropVal(this System.Collections.Generic.IEnumerable<GearItemProperty> propertyValues, string key) {
            var val = propertyValues.SingleOrDefault(p => p.Key == key);
            return val?.Value;
        }

        /// <summary>
        /// A missing key, a null value or non-integer text such as "7.5" all give null instead of
        /// throwing. For example, "84" gives 84.
        /// </summary>
        public static int? PropValAsInt(this System.Collections.Generic.IEnumerable<GearItemProperty> propertyValues, string key)
        {
            var val = propertyValues.SingleOrDefault(p => p.Key == key);
            return int.TryParse(val?.Value, out var num) ? num : (int?) null;
        }

        /// <summary>
        /// Same lookup as PropValAsInt, but parsed as a long so values beyond the int range still
        /// parse.
        /// </summary>
        public static long? PropValAsLong(this System.Collections.Generic.IEnumerable<GearItemProperty> propertyValues, string key) {
            var val = propertyValues.SingleOrDefault(p => p.Key == key);
            return long.TryParse(val?.Value, out var num) ? num : (long?) null;
        }

        /// <summary>
        /// Parsing follows the current culture's number format. For example, "6.2" reads as 6.2
        /// where '.' is the decimal separator.
        /// </summary>
        public static decimal? PropValAsDecimal(this System.Collections.Generic.IEnumerable<GearItemProperty> propertyValues, string key) {
            var val = propertyValues.SingleOrDefault(p => p.Key == key);
            return decimal.TryParse(val?.Value, out var num) ? num : (decimal?) null;
        }
    }


    public class GearItem : GearBase
    {
        public GearItem()
        { }

        //Used for making derived objects (i.e. GearItem => Combo)
        public GearItem(GearItem gearItem)
        {
            // Every field is copied. Properties, GearFamily and the colors are the same instances
            // as in the source, so changes made through the derived object show in the source too.
            Id = gearItem.Id;
            LastUpdated = gearItem.LastUpdated;
            Deleted = gearItem.Deleted;
            Upc = gearItem.Upc;
            ColorName = gearItem.ColorName;
            PrimaryColor = gearItem.PrimaryColor;
            SecondaryColor = gearItem.SecondaryColor;
            SwatchUrl = gearItem.SwatchUrl;
            ImageUrl = gearItem.ImageUrl;
            Price = gearItem.Price;
            Discontinued = gearItem.Discontinued;
            GearFamily = gearItem.GearFamily;
            Properties = gearItem.Properties;
        }

        public string Upc { get; set; }
        public string ColorName { get; set; }
        public Color PrimaryColor { get; set; }
        public Color SecondaryColor { get; set; }
        public string SwatchUrl { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Nullable, so an unknown price stays distinct from a price of zero.
        /// </summary>
        public decimal? Price { get; set; }
        public DateTimeOffset? Discontinued { get; set; }
        public GearFamily GearFamily { get; set; }

        // flexible key/value properties that would be different depending on the kind of gear (rods, lures, etc)
        public GearItemProperty[] Properties { get; set; }
    }
}
