/*
 * Provides an extension that compresses an Android bitmap into an in-memory byte array for the
 * convert and resize commands.
 */
using System.IO;
using Android.Graphics;

namespace Wellaro.Xamarin.Images.Droid
{
    public static class AndroidImageHelper
    {
        public static byte[] ToByteArray(this Bitmap image, ImageFormat format, int quality)
        {
            byte[] imageByteArray = null;

            using (MemoryStream stream = new MemoryStream())
            {
                // Only Jpeg maps to JPEG compression, and every other ImageFormat value falls back
                // to PNG.
                var compressFormat = format == ImageFormat.Jpeg
                    ? Bitmap.CompressFormat.Jpeg
                    : Bitmap.CompressFormat.Png;

                image.Compress(compressFormat, quality, stream);
                imageByteArray = stream.ToArray();
            }

            return imageByteArray;
        }
    }
}
