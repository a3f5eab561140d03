/*
 * Describes a pin type as six properties, each marked with Editable(false), and gives it value
 * equality: two instances are equal when all six properties match, and the hash code mixes the
 * same six values so that equal instances hash alike.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.Waypoint
{
    public class PinTypeModel : IEquatable<PinTypeModel>
    {
        [Key]
        [Editable(false)]
        public long PinTypeId { get; set; }

        [Editable(false)]
        public string PinTypeName { get; set; }

        [Editable(false)]
        public bool IsMappable { get; set; }

        [Editable(false)]
        public bool IsCreatable { get; set; }

        [Editable(false)]
        public bool IsMutableFrom { get; set; }

        [Editable(false)]
        public bool IsMutableTo { get; set; }

        public bool Equals(PinTypeModel that)
        {
            if (that == null)
                return false;
            if (ReferenceEquals(this, that))
                return true;

            // Compares field by field; string == compares content, so two null names count as
            // equal.
            return PinTypeId == that.PinTypeId
                && PinTypeName == that.PinTypeName
                && IsMappable == that.IsMappable
                && IsCreatable == that.IsCreatable
                && IsMutableFrom == that.IsMutableFrom
                && IsMutableTo == that.IsMutableTo;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requiring the exact same runtime type means a subclass instance never equals a base
            // instance, which keeps equality symmetric.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((PinTypeModel)obj);
        }
        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-397 and XOR steps wrap on overflow instead of
            // throwing in a checked build; a null name contributes 0.
            unchecked
            {
                int hash = PinTypeId.GetHashCode();
                hash = (hash * 397) ^ (PinTypeName != null ? PinTypeName.GetHashCode() : 0);
                hash = (hash * 397) ^ IsMappable.GetHashCode();
                hash = (hash * 397) ^ IsCreatable.GetHashCode();
                hash = (hash * 397) ^ IsMutableFrom.GetHashCode();
                hash = (hash * 397) ^ IsMutableTo.GetHashCode();
                return hash;
            }
        }
    }
}
