// Stand-in for Android.Text.SpannableStringBuilder (Mono.Android): editable text. It keeps its
// characters; replacing a range changes them (and, for a text view's own text, the view's text).
using System;
using System.Text;
using Android.Runtime;

namespace Android.Text
{
    [Register ("android/text/SpannableStringBuilder", DoNotGenerateAcw = true)]
    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly StringBuilder text;

        public SpannableStringBuilder ()
            : this (string.Empty)
        {
        }

        public SpannableStringBuilder (string text)
        {
            this.text = new StringBuilder (text ?? string.Empty);
        }

        public int Length () => text.Length;

        public virtual IEditable Replace (int st, int en, string source)
        {
            if (st < 0 || en > text.Length || st > en)
                throw new IndexOutOfRangeException ("replace (" + st + " ... " + en + ") ends beyond length " + text.Length);
            text.Remove (st, en - st).Insert (st, source ?? string.Empty);
            OnChanged ();
            return this;
        }

        public IEditable Append (string text) => Replace (this.text.Length, this.text.Length, text);

        public void Clear () => Replace (0, text.Length, string.Empty);

        public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        /// <summary>Called after the characters change.</summary>
        internal virtual void OnChanged ()
        {
        }

        public override string ToString () => text.ToString ();
    }
}
