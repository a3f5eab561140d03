// Stand-in for Android.Text.Method's key listeners (Mono.Android): what keys an input view accepts. A
// digits listener keeps the characters it accepts; no keyboard types here.
using Android.Runtime;

namespace Android.Text.Method
{
    [Register ("android/text/method/KeyListener", "", "Android.Text.Method.IKeyListenerInvoker")]
    public interface IKeyListener : IJavaObject
    {
        InputTypes InputType { get; }
    }

    [Register ("android/text/method/DigitsKeyListener", DoNotGenerateAcw = true)]
    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        DigitsKeyListener (string accepted)
        {
            Accepted = accepted;
        }

        public string Accepted { get; }

        public InputTypes InputType => InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

        public static DigitsKeyListener GetInstance (string accepted) => new DigitsKeyListener (accepted);
    }

    [Register ("android/text/method/TransformationMethod", "", "Android.Text.Method.ITransformationMethodInvoker")]
    public interface ITransformationMethod : IJavaObject
    {
    }

    [Register ("android/text/method/PasswordTransformationMethod", DoNotGenerateAcw = true)]
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        static readonly PasswordTransformationMethod instance = new PasswordTransformationMethod ();
    }

    [Register ("android/text/method/LinkMovementMethod", DoNotGenerateAcw = true)]
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static readonly LinkMovementMethod instance = new LinkMovementMethod ();
    }

    [Register ("android/text/method/MovementMethod", "", "Android.Text.Method.IMovementMethodInvoker")]
    public interface IMovementMethod : IJavaObject
    {
    }
}
