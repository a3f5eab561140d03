// Stand-in for Android.Text's styled text (Mono.Android): SpannableString, ISpanned, IEditable,
// ITextWatcher, SpanTypes, TextUtils. A spannable string keeps its text and the spans set on it, with
// their ranges; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    [Register ("android/text/Spanned", "", "Android.Text.ISpannedInvoker")]
    public interface ISpanned : ICharSequence
    {
    }

    [Register ("android/text/Spannable", "", "Android.Text.ISpannableInvoker")]
    public interface ISpannable : ISpanned
    {
        void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    [Register ("android/text/Editable", "", "Android.Text.IEditableInvoker")]
    public interface IEditable : ISpannable
    {
        int Length ();

        IEditable Replace (int st, int en, string text);

        IEditable Append (string text);

        void Clear ();
    }

    [Register ("android/text/SpannableString", DoNotGenerateAcw = true)]
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        readonly string text;
        readonly List<(Java.Lang.Object what, int start, int end, SpanTypes flags)> spans = new List<(Java.Lang.Object, int, int, SpanTypes)> ();

        public SpannableString (string source)
        {
            // A null source gives empty text here, where Android throws.
            text = source ?? string.Empty;
        }

        public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            // Android throws Java's IndexOutOfBoundsException; this stub throws
            // System.IndexOutOfRangeException, always saying ends beyond length.
            if (start < 0 || end > text.Length || start > end)
                throw new IndexOutOfRangeException ("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
            // Setting the same object twice adds a second entry here; Android moves the existing
            // span instead.
            spans.Add ((what, start, end, flags));
        }

        public override string ToString () => text;
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        InclusiveInclusive = 18,
    }

    [Register ("android/text/TextWatcher", "", "Android.Text.ITextWatcherInvoker")]
    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged (IEditable s);

        void BeforeTextChanged (ICharSequence s, int start, int count, int after);

        void OnTextChanged (ICharSequence s, int start, int before, int count);
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs (IEditable editable)
        {
            Editable = editable;
        }

        internal IEditable Editable { get; }
    }

    [Register ("android/text/TextUtils", DoNotGenerateAcw = true)]
    public class TextUtils : Java.Lang.Object
    {
        [Register ("android/text/TextUtils$TruncateAt", DoNotGenerateAcw = true)]
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt (string name)
            {
                Name = name;
            }

            internal string Name { get; }
            public static TruncateAt End { get; } = new TruncateAt ("END");
        }
    }
}
