// Stand-in for Android.Media (Mono.Android): EXIF orientation values, the platform ExifInterface, the
// media scanner and the ringtones. EXIF tags are read through MetadataExtractor; the media scanner puts a
// file in the phone's media store (see ContentResolver). Android's audio is not here: no ringtone can be
// played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace Android.Media
{
    public enum Orientation
    {
        Normal = 1,
        Rotate180 = 3,
        Rotate90 = 6,
        Rotate270 = 8,
    }

    [Register ("android/media/ExifInterface", DoNotGenerateAcw = true)]
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagDatetime = "DateTime";

        static readonly Dictionary<string, int> TagIds = new Dictionary<string, int> {
            [TagOrientation] = ExifDirectoryBase.TagOrientation,
            [TagDatetime] = ExifDirectoryBase.TagDateTime,
        };

        readonly IReadOnlyList<MetadataExtractor.Directory> tags;

        public ExifInterface (string filename)
            : this (() => ImageMetadataReader.ReadMetadata (filename))
        {
        }

        public ExifInterface (Stream inputStream)
            : this (() => ImageMetadataReader.ReadMetadata (inputStream))
        {
        }

        /// <summary>A file of a kind with no EXIF has no tags, as on Android; one that can't be read throws.</summary>
        ExifInterface (Func<IReadOnlyList<MetadataExtractor.Directory>> read)
        {
            try {
                tags = read ();
            } catch (ImageProcessingException) {
                tags = Array.Empty<MetadataExtractor.Directory> ();
            }
        }

        /// <summary>The tag's value as text (a date as "yyyy:MM:dd HH:mm:ss"), or null when the image has none.</summary>
        public string GetAttribute (string tag)
            => TagIds.TryGetValue (tag, out var id) ? tags.OfType<ExifIfd0Directory> ().FirstOrDefault (d => d.ContainsTag (id))?.GetString (id) : null;

        public int GetAttributeInt (string tag, int defaultValue) => int.TryParse (GetAttribute (tag), out var value) ? value : defaultValue;

        /// <summary>The GPS position (latitude, longitude) the image was taken at, or null.</summary>
        public double[] GetLatLong ()
            => tags.OfType<GpsDirectory> ().FirstOrDefault ()?.GetGeoLocation () is GeoLocation at ? new[] { at.Latitude, at.Longitude } : null;
    }

    [Register ("android/media/MediaScannerConnection", DoNotGenerateAcw = true)]
    public class MediaScannerConnection : Java.Lang.Object
    {
        /// <summary>Puts each file in the media store (again, if it was there) and tells the callback its content URI.</summary>
        public static void ScanFile (Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (var path in paths)
                callback?.OnScanCompleted (path, ContentResolver.Instance.AddImage (path));
        }

        [Register ("android/media/MediaScannerConnection$OnScanCompletedListener", "", "Android.Media.MediaScannerConnection/IOnScanCompletedListenerInvoker")]
        public interface IOnScanCompletedListener : IJavaObject
        {
            void OnScanCompleted (string path, Android.Net.Uri uri);
        }
    }
}

namespace Android.Media
{
    /// <summary>The device's sounds. There is no audio output here: no ringtone can be played (null).</summary>
    [Register ("android/media/RingtoneManager", DoNotGenerateAcw = true)]
    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri (RingtoneType type)
        {
            switch (type) {
            case RingtoneType.Ringtone: return Android.Net.Uri.Parse ("content://settings/system/ringtone");
            case RingtoneType.Alarm: return Android.Net.Uri.Parse ("content://settings/system/alarm_alert");
            default: return Android.Net.Uri.Parse ("content://settings/system/notification_sound");
            }
        }

        public static Ringtone GetRingtone (Context context, Android.Net.Uri ringtoneUri) => null;
    }

    [Register ("android/media/Ringtone", DoNotGenerateAcw = true)]
    public class Ringtone : Java.Lang.Object
    {
        Ringtone ()
        {
        }

        public void Play ()
        {
        }
    }

    [Flags]
    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
    }
}
