// Stand-in for Android.Graphics' Bitmap and BitmapFactory (Mono.Android). Android's image codecs
// are not on this machine: no bytes are decoded (decoding answers null, as Android does for bytes
// it cannot decode) and no image is encoded (Compress throws NotSupportedException). A scaled
// bitmap keeps the size it was asked for and holds no pixels.
using System;
using System.IO;
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/Bitmap", DoNotGenerateAcw = true)]
    public sealed class Bitmap : Java.Lang.Object
    {
        Bitmap (int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            return new Bitmap (dstWidth, dstHeight);
        }

        public bool Compress (CompressFormat format, int quality, Stream stream)
        {
            throw new NotSupportedException ("Android's image encoders are not on this machine.");
        }

        public void Recycle ()
        {
        }

        public enum CompressFormat
        {
            Jpeg,
            Png,
        }
    }

    [Register ("android/graphics/BitmapFactory", DoNotGenerateAcw = true)]
    public class BitmapFactory : Java.Lang.Object
    {
        /// <summary>There is no image decoder here: the answer is null, Android's "could not decode".</summary>
        public static Bitmap DecodeByteArray (byte[] data, int offset, int length) => null;
    }
}
