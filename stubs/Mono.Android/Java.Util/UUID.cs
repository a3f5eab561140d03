// Stand-in for Java.Util.UUID (Mono.Android): a 128-bit id, as Bluetooth services and characteristics
// are named. It parses and prints the usual text form and compares by value.
using System;
using Android.Runtime;

namespace Java.Util
{
    [Register ("java/util/UUID", DoNotGenerateAcw = true)]
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid value;

        UUID (Guid value)
        {
            this.value = value;
        }

        public static UUID FromString (string name)
        {
            if (!Guid.TryParseExact (name, "D", out var guid))
                throw new Java.Lang.IllegalArgumentException ("Invalid UUID string: " + name);
            return new UUID (guid);
        }

        public override string ToString () => value.ToString ("D");

        public override bool Equals (object obj) => obj is UUID other && other.value == value;

        public override int GetHashCode () => value.GetHashCode ();
    }

    [Register ("java/util/Locale", DoNotGenerateAcw = true)]
    public sealed class Locale : Java.Lang.Object
    {
        Locale (string name)
        {
            Name = name;
        }

        internal string Name { get; }

        /// <summary>The locale of this process (its current culture).</summary>
        public static Locale Default => new Locale (System.Globalization.CultureInfo.CurrentCulture.Name);

        public override string ToString () => Name.Replace ('-', '_');
    }
}
