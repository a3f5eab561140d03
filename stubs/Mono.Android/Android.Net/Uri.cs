// Stand-in for Android.Net.Uri (Mono.Android): a URI, parsed from and printed as its text. The parts the
// code reads come from the text (System.Uri does the parsing).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Net
{
    [Register ("android/net/Uri", DoNotGenerateAcw = true)]
    public sealed class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri (string text)
        {
            this.text = text;
        }

        public static Uri Parse (string uriString) => new Uri (uriString ?? throw new ArgumentNullException (nameof (uriString)));

        System.Uri Parsed => System.Uri.TryCreate (text, UriKind.Absolute, out var u) ? u : null;

        internal string Scheme => Parsed?.Scheme;

        internal string Authority => Parsed?.Authority;

        internal string Path => Parsed == null ? text : System.Uri.UnescapeDataString (Parsed.AbsolutePath);

        public override string ToString () => text;

        public override bool Equals (object obj) => obj is Uri other && other.text == text;

        public override int GetHashCode () => text.GetHashCode ();
    }
}
