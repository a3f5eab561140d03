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

        public static Uri FromFile (Java.IO.File file) => new Uri (new System.Uri (file.AbsolutePath).AbsoluteUri);

        System.Uri Parsed => System.Uri.TryCreate (text, UriKind.Absolute, out var u) ? u : null;

        public string Scheme => Parsed?.Scheme;

        public string Host => Parsed?.Host;

        public string Path => Parsed == null ? text : System.Uri.UnescapeDataString (Parsed.AbsolutePath);

        public string Query => Parsed == null || Parsed.Query.Length == 0 ? null : System.Uri.UnescapeDataString (Parsed.Query.Substring (1));

        public IList<string> PathSegments => (Path ?? string.Empty).Split (new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList ();

        public string LastPathSegment => PathSegments.LastOrDefault ();

        public string GetQueryParameter (string key)
        {
            var query = Parsed?.Query;
            if (string.IsNullOrEmpty (query))
                return null;
            foreach (var part in query.Substring (1).Split ('&')) {
                var eq = part.IndexOf ('=');
                var name = System.Uri.UnescapeDataString (eq < 0 ? part : part.Substring (0, eq));
                if (name == key)
                    return eq < 0 ? string.Empty : System.Uri.UnescapeDataString (part.Substring (eq + 1).Replace ('+', ' '));
            }
            return null;
        }

        public override string ToString () => text;

        public override bool Equals (object obj) => obj is Uri other && other.text == text;

        public override int GetHashCode () => text.GetHashCode ();
    }
}
