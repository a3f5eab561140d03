// Stand-in for AndroidX.ExifInterface.Media.ExifInterface (AndroidX ExifInterface): the EXIF tags of an
// image file, read as the platform's ExifInterface stand-in reads them (through MetadataExtractor).
using Android.Runtime;

namespace AndroidX.ExifInterface.Media
{
    [Register ("androidx/exifinterface/media/ExifInterface", DoNotGenerateAcw = true)]
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = Android.Media.ExifInterface.TagOrientation;
        public const string TagDatetime = Android.Media.ExifInterface.TagDatetime;

        readonly Android.Media.ExifInterface tags;

        public ExifInterface (string filename)
        {
            tags = new Android.Media.ExifInterface (filename);
        }

        public string GetAttribute (string tag) => tags.GetAttribute (tag);

        public int GetAttributeInt (string tag, int defaultValue) => tags.GetAttributeInt (tag, defaultValue);

        /// <summary>The GPS position (latitude, longitude) the image was taken at, or null.</summary>
        public double[] GetLatLong () => tags.GetLatLong ();
    }
}
