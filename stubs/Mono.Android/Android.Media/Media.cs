// Stand-in for Android.Media (Mono.Android): EXIF orientation values, the platform ExifInterface and the
// media scanner. Android's EXIF reader and media database are not here: no tag is read (every tag is
// absent: null, or the caller's default) and scanning a file adds it to no gallery.
using System;
using System.IO;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8,
    }

    [Register ("android/media/ExifInterface", DoNotGenerateAcw = true)]
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagDatetime = "DateTime";

        public ExifInterface (string filename)
        {
        }

        public ExifInterface (Stream inputStream)
        {
        }

        public string GetAttribute (string tag) => null;

        public int GetAttributeInt (string tag, int defaultValue) => defaultValue;
    }

    [Register ("android/media/MediaScannerConnection", DoNotGenerateAcw = true)]
    public class MediaScannerConnection : Java.Lang.Object
    {
        public static void ScanFile (Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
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
    [Register ("android/media/MediaPlayer", DoNotGenerateAcw = true)]
    public class MediaPlayer : Java.Lang.Object
    {
        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs (bool handled, MediaPlayer mp, MediaError what, int extra)
            {
                Handled = handled;
                Mp = mp;
                What = what;
                Extra = extra;
            }

            public bool Handled { get; set; }

            public MediaPlayer Mp { get; }

            public MediaError What { get; }

            public int Extra { get; }
        }
    }

    public enum MediaError
    {
        Unknown = 1,
        ServerDied = 100,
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

        public void Stop ()
        {
        }
    }

    [Flags]
    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
        All = 7,
    }
}
