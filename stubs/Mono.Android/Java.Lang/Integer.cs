// Stand-in for Java.Lang.Integer (Mono.Android): a boxed Java int, as bound getters return it
// (null when Java gives no value). It keeps the value it is made with.
using Android.Runtime;

namespace Java.Lang
{
    [Register ("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed class Integer : Object
    {
        readonly int value;

        public Integer (int value)
        {
            this.value = value;
        }

        public sbyte ByteValue () => (sbyte) value;

        public override string ToString () => value.ToString ();

        public override bool Equals (object obj) => obj is Integer other && other.value == value;

        public override int GetHashCode () => value;

        public static explicit operator int (Integer value) => value.value;
    }
}
