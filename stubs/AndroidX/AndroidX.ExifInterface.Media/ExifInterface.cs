// Stand-in for AndroidX.ExifInterface.Media.ExifInterface (AndroidX ExifInterface): the EXIF tags of an
// image. Android's EXIF reader is not here, so no tag is read: every tag is absent (null, or the
// caller's default).
using System.IO;
using Android.Runtime;

namespace AndroidX.ExifInterface.Media
{
    [Register ("androidx/exifinterface/media/ExifInterface", DoNotGenerateAcw = true)]
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagDatetime = "DateTime";

        public ExifInterface (string filename)
        {
        }

        public string GetAttribute (string tag) => null;

        public int GetAttributeInt (string tag, int defaultValue) => defaultValue;

        /// <summary>The GPS position of the image: none is read here (null).</summary>
        public double[] GetLatLong () => null;
    }
}
