/*
 * Holds a fraction-like string such as "6 1/2", normalising its spacing on construction, and can
 * sum its space-separated parts into a double. Implicit conversions let it stand in for a string
 * in both directions. Equality and hashing compare the normalised Value as an ordinal string
 * comparison.
 */
using System;

namespace JalvoTro.Web.Api.Models.CustomTypes
{
    /// <summary>
    /// Make sure "fractions" include a full numerator/denominator set with the 
    /// space notation.
    /// 
    /// ie.  4/4,   6 1/2,  1 1/4,  2 2/3,  15 1/2
    /// 
    /// i would use a regex  pattern of:   "\d+[ ]\d+/\d+|\d+/\d+"
    /// 
    /// </summary>
    public class FractionString : IEquatable<FractionString>
    {
        #region Constructor

        public string Value { get; set; }

        public FractionString(string value)
        {
            Value = value.Trim();
            // A single Replace pass only halves a run, for example four spaces become two, so the
            // loop repeats until no double space is left.
            while (true)
            {
                if (Value.Contains("  "))
                {
                    Value = Value.Replace("  ", " ");
                    continue;
                }
                break;
            }
        }
        #endregion

        #region Conversions

        public static implicit operator string(FractionString fs)
        {
            // A null FractionString throws here rather than converting to null.
            return fs.Value;
        }
        public static implicit operator FractionString(string value)
        {
            return new FractionString(value);
        }
        #endregion

        #region ToString

        public override string ToString() => Value;
        #endregion


        /// <summary>
        /// Convert a mixed fractions to a double value
        /// 
        /// ie   "1/2 + 2 + 2/3"    -> 3.16
        /// </summary>
        public double ToDouble()
        {
            double value = 0;
            foreach (var item in Value.Split(' '))
            {
                if (item.Contains("/"))
                {
                    // A piece with more than one slash, or with a part that does not parse, adds
                    // nothing to the total.
                    var fraction = item.Split('/');
                    if (fraction.Length == 2)
                        if (double.TryParse(fraction[0], out double d1))
                            if (double.TryParse(fraction[1], out double d2))
                                value += d1 / d2;
                }
                else
                {
                    // A failed parse leaves v at 0, so words such as "+" add zero; "6 1/2" gives 6
                    // + 0.5 = 6.5.
                    double.TryParse(item, out double v);
                    value += v;
                }
            }
            return value;
        }

        #region Equality, HashCode
                
        public bool Equals(FractionString that)
        {
            if (that == null) return false;
            if (ReferenceEquals(this, that)) return true;
            return string.Equals(Value, that.Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((FractionString)obj);
        }

        public override int GetHashCode()
        {
            // The public setter can leave Value null, so that case hashes to 0.
            return Value != null ? Value.GetHashCode() : 0;
        }
        #endregion
    }
}
