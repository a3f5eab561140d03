// Stand-in for Android.Text.InputTypes (Mono.Android): the kind of text an input view takes.
using System;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        NumberFlagDecimal = 8192,
        TextFlagCapCharacters = 4096,
        TextFlagMultiLine = 131072,
    }
}
