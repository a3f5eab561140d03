// Stand-in for Android.Text.Method's key listeners (Mono.Android): what keys an input view accepts. A
// digits listener keeps the characters it accepts, for the keyboard (which the example plays).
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
}
