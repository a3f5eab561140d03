// Stand-in for Java.Lang.String and Java.Lang.ICharSequence (Mono.Android): a Java string holding its
// characters.
using Android.Runtime;

namespace Java.Lang
{
    [Register ("java/lang/CharSequence", "", "Java.Lang.ICharSequenceInvoker")]
    public interface ICharSequence : IJavaObject
    {
    }

    [Register ("java/lang/String", DoNotGenerateAcw = true)]
    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String (string value)
        {
            this.value = value ?? string.Empty;
        }

        public override string ToString () => value;
    }
}
