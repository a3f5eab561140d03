// Stand-in for Android.Media (Mono.Android): EXIF orientation values, the platform ExifInterface, the
// media scanner and the ringtones. Android's EXIF reader, media database and audio are not here: no tag
// is read (every tag gives the caller's default), scanning a file adds it to no gallery, and no
// ringtone can be played.
using System;
using System.IO;
using Android.Content;
using Android.Runtime;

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

        public ExifInterface (string filename)
        {
        }

        public ExifInterface (Stream inputStream)
        {
        }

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
