// Stand-in for Android.Graphics' Bitmap and BitmapFactory (Mono.Android). Android's image codecs
// are not on this machine: no bytes are decoded (decoding answers null, as Android does for bytes
// it cannot decode) and no image is encoded (Compress throws NotSupportedException). A created or
// scaled bitmap keeps the size it was asked for and holds no pixels.
using System;
using System.IO;
using Android.Content.Res;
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

        internal bool IsRecycled { get; private set; }

        public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            return new Bitmap (dstWidth, dstHeight);
        }

        public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height)
        {
            return new Bitmap (width, height);
        }

        public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            return new Bitmap (width, height);
        }

        public bool Compress (CompressFormat format, int quality, Stream stream)
        {
            throw new NotSupportedException ("Android's image encoders are not on this machine.");
        }

        public void Recycle ()
        {
            IsRecycled = true;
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

        /// <summary>There is no image decoder here: the answer is null and the bounds stay unknown (-1).</summary>
        public static Bitmap DecodeByteArray (byte[] data, int offset, int length, Options opts) => null;

        /// <summary>There is no image decoder here: the answer is null and the bounds stay unknown (-1).</summary>
        public static Bitmap DecodeFile (string pathName, Options opts) => null;

        /// <summary>There is no image decoder here: the answer is null and the bounds stay unknown (-1).</summary>
        public static Bitmap DecodeStream (Stream stream, Rect outPadding, Options opts) => null;

        /// <summary>No resources are compiled here: the answer is null, Android's "could not decode".</summary>
        public static Bitmap DecodeResource (Resources res, int id) => null;

        [Register ("android/graphics/BitmapFactory$Options", DoNotGenerateAcw = true)]
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutWidth { get; set; } = -1;

            public int OutHeight { get; set; } = -1;
        }
    }
}
