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
            text = source ?? string.Empty;
        }

        public SpannableString (ICharSequence source)
            : this (source?.ToString ())
        {
        }

        public int Length () => text.Length;

        public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > text.Length || start > end)
                throw new IndexOutOfRangeException ("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
            spans.Add ((what, start, end, flags));
        }

        public void RemoveSpan (Java.Lang.Object what) => spans.RemoveAll (s => s.what == what);

        public int GetSpanStart (Java.Lang.Object tag)
        {
            var index = spans.FindIndex (s => s.what == tag);
            return index < 0 ? -1 : spans[index].start;
        }

        public int GetSpanEnd (Java.Lang.Object tag)
        {
            var index = spans.FindIndex (s => s.what == tag);
            return index < 0 ? -1 : spans[index].end;
        }

        public override string ToString () => text;
    }

    [Flags]
    public enum SpanTypes
    {
        Composing = 256,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        Paragraph = 51,
        PointMark = 34,
        MarkMark = 17,
        MarkPoint = 18,
        PointPoint = 34,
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

        public IEditable Editable { get; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs (IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    [Register ("android/text/TextUtils", DoNotGenerateAcw = true)]
    public class TextUtils : Java.Lang.Object
    {
        public static bool IsEmpty (string str) => string.IsNullOrEmpty (str);

        [Register ("android/text/TextUtils$TruncateAt", DoNotGenerateAcw = true)]
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt (string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static TruncateAt Start { get; } = new TruncateAt ("START");
            public static TruncateAt Middle { get; } = new TruncateAt ("MIDDLE");
            public static TruncateAt End { get; } = new TruncateAt ("END");
            public static TruncateAt Marquee { get; } = new TruncateAt ("MARQUEE");
        }
    }
}
