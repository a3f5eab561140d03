// Stand-in for Android.Content.ContentResolver (Mono.Android): reads content by URI. It answers for the
// phone's media store (the images the media scanner put there: a query gives a cursor over them, a
// content://media URI opens the image's file) and for the app's FileProvider (whose URIs name the file's
// path, see AndroidX's FileProvider); a file:// URI opens this machine's file. Other providers are not
// here: a query finds none (null) and opening their URIs is not found.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Database;
using Android.Runtime;
using MediaImages = Android.Provider.MediaStore.Images.Media;

namespace Android.Content
{
    [Register ("android/content/ContentResolver", DoNotGenerateAcw = true)]
    public class ContentResolver : Java.Lang.Object
    {
        internal static ContentResolver Instance { get; } = new ContentResolver ();

        static readonly string[] ImageColumns = { "_id", "_data", "datetaken" };
        static readonly Regex Clause = new Regex (@"^\s*(\w+)\s*(>=|<=|!=|<>|=|>|<)\s*\?\s*$");
        static readonly Regex Order = new Regex (@"^\s*(\w+)(?:\s+(ASC|DESC))?\s*$", RegexOptions.IgnoreCase);

        /// <summary>The media store's images: id, file and when taken (ms since 1970).</summary>
        readonly List<object[]> images = new List<object[]> ();

        ContentResolver ()
        {
        }

        public Stream OpenInputStream (Android.Net.Uri uri) => File.OpenRead (FileOf (uri));

        public Stream OpenOutputStream (Android.Net.Uri uri) => File.Create (FileOf (uri));

        string FileOf (Android.Net.Uri uri)
        {
            if (uri.Scheme == "file" || uri.Scheme == "content" && uri.Authority != "media")
                return uri.Path;
            lock (images)
                if (uri.ToString ().StartsWith (MediaImages.ExternalContentUri + "/") && images.FirstOrDefault (i => i[0].ToString () == uri.Path.Split ('/').Last ()) is object[] image)
                    return (string) image[1];
            throw new Java.IO.FileNotFoundException ("No content provider: " + uri);
        }

        /// <summary>
        /// The media store's images matching the selection (clauses "column op ?" joined by AND, the arguments in
        /// turn), in the order asked ("column [ASC|DESC]"), with the columns of the projection (null: all).
        /// </summary>
        public ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (!uri.Equals (MediaImages.ExternalContentUri))
                return null;
            IEnumerable<object[]> rows;
            lock (images)
                rows = images.ToList ();
            var args = new Queue<string> (selectionArgs ?? Array.Empty<string> ());
            foreach (var part in Regex.Split (selection ?? string.Empty, @"\s+AND\s+", RegexOptions.IgnoreCase).Where (p => p.Trim ().Length > 0)) {
                var clause = Clause.Match (part);
                if (!clause.Success)
                    throw new Java.Lang.IllegalArgumentException ("Unsupported selection: " + selection);
                var (column, op, arg) = (Column (clause.Groups[1].Value), clause.Groups[2].Value, args.Dequeue ());
                rows = rows.Where (r => Holds (Compare (r[column], arg), op)).ToList ();
            }
            if (!string.IsNullOrWhiteSpace (sortOrder)) {
                var order = Order.Match (sortOrder);
                if (!order.Success)
                    throw new Java.Lang.IllegalArgumentException ("Unsupported order: " + sortOrder);
                var column = Column (order.Groups[1].Value);
                var comparer = Comparer<object>.Create ((a, b) => Compare (a, b.ToString ()));
                rows = order.Groups[2].Value.ToUpperInvariant () == "DESC" ? rows.OrderByDescending (r => r[column], comparer) : rows.OrderBy (r => r[column], comparer);
            }
            var cursor = new MatrixCursor (projection ?? ImageColumns);
            foreach (var row in rows)
                cursor.AddRow ((projection ?? ImageColumns).Select (c => row[Column (c)]).ToArray ());
            return cursor;
        }

        static int Column (string name)
            => Array.IndexOf (ImageColumns, name) is var i && i >= 0 ? i : throw new Java.Lang.IllegalArgumentException ("no such column: " + name);

        /// <summary>A number compares as a number (an argument is text, as SQLite takes it), anything else as text.</summary>
        static int Compare (object value, string arg)
            => value is long number && long.TryParse (arg, out var other) ? number.CompareTo (other) : string.CompareOrdinal (value?.ToString (), arg);

        static bool Holds (int comparison, string op)
        {
            switch (op) {
            case ">=": return comparison >= 0;
            case "<=": return comparison <= 0;
            case ">": return comparison > 0;
            case "<": return comparison < 0;
            case "=": return comparison == 0;
            default: return comparison != 0;
            }
        }

        /// <summary>The media scanner's part: the image file is in the media store (its row kept if it was), taken when its EXIF says, else when the file was written.</summary>
        internal Android.Net.Uri AddImage (string path)
        {
            path = Path.GetFullPath (path);
            var exifDate = new Android.Media.ExifInterface (path).GetAttribute (Android.Media.ExifInterface.TagDatetime);
            var taken = DateTime.TryParseExact (exifDate, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var t) ? t : File.GetLastWriteTime (path);
            lock (images) {
                var at = images.FindIndex (i => (string) i[1] == path);
                var id = at >= 0 ? (long) images[at][0] : images.Count + 1;
                var row = new object[] { id, path, new DateTimeOffset (taken).ToUnixTimeMilliseconds () };
                if (at >= 0)
                    images[at] = row;
                else
                    images.Add (row);
                return Android.Net.Uri.Parse (MediaImages.ExternalContentUri + "/" + id);
            }
        }
    }
}
