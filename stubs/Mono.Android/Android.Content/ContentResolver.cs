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
        /// The media store's images taken at or after the time given (the app's selection "datetaken >= ?", in ms since
        /// 1970), oldest first (its order "datetaken ASC"), with the columns of the projection.
        /// </summary>
        public ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (!uri.Equals (MediaImages.ExternalContentUri))
                return null;
            var cursor = new MatrixCursor (projection);
            lock (images)
                foreach (var row in images.Where (i => (long) i[2] >= long.Parse (selectionArgs[0])).OrderBy (i => (long) i[2]))
                    cursor.AddRow (projection.Select (c => row[Array.IndexOf (ImageColumns, c)]).ToArray ());
            return cursor;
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
