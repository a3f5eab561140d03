// Stand-in for Android.Graphics' Bitmap and BitmapFactory (Mono.Android). Android's image codecs hand on
// to SkiaSharp: bytes, files and streams decode into real pixels (bytes no codec reads give null, as on
// Android), bitmaps scale, crop and transform by a Matrix, and Compress encodes JPEG or PNG at the
// quality asked. A bitmap keeps the file it was decoded from (for the image labeller's stand-in).
// No resources are compiled here, so a resource decodes to null.
using System;
using System.IO;
using Android.Content.Res;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
    [Register ("android/graphics/Bitmap", DoNotGenerateAcw = true)]
    public sealed class Bitmap : Java.Lang.Object
    {
        readonly SKBitmap pixels;

        internal Bitmap (SKBitmap pixels, string source)
        {
            this.pixels = pixels;
            Source = source;
            Width = pixels.Width;
            Height = pixels.Height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>The file this bitmap's pixels were decoded from, if any.</summary>
        internal string Source { get; }

        internal bool IsRecycled { get; private set; }

        SKBitmap Pixels => IsRecycled ? throw new Java.Lang.IllegalStateException ("Can't use a recycled bitmap") : pixels;

        static SKSamplingOptions Sampling (bool filter) => new SKSamplingOptions (filter ? SKFilterMode.Linear : SKFilterMode.Nearest);

        public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter)
            => new Bitmap (src.Pixels.Resize (src.Pixels.Info.WithSize (dstWidth, dstHeight), Sampling (filter)), src.Source);

        public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height)
            => CreateBitmap (source, x, y, width, height, null, false);

        /// <summary>The part of the source at (x, y) of the size given, transformed by the matrix; the result is as large as the transformed part.</summary>
        public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var v = m?.Values ?? Matrix.Identity ();
            var transform = new SKMatrix (v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8]);
            var bounds = transform.MapRect (new SKRect (0, 0, width, height));
            var result = new SKBitmap (source.Pixels.Info.WithSize ((int) Math.Round (bounds.Width), (int) Math.Round (bounds.Height)));
            using (var canvas = new SKCanvas (result))
            using (var image = SKImage.FromBitmap (source.Pixels)) {
                canvas.SetMatrix (SKMatrix.CreateTranslation (-bounds.Left, -bounds.Top).PreConcat (transform));
                canvas.DrawImage (image, SKRect.Create (x, y, width, height), SKRect.Create (width, height), Sampling (filter));
            }
            return new Bitmap (result, source.Source);
        }

        public bool Compress (CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap (Pixels))
            using (var data = image.Encode (format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality)) {
                if (data == null)
                    return false;
                data.SaveTo (stream);
                return true;
            }
        }

        public void Recycle ()
        {
            IsRecycled = true;
            pixels.Dispose ();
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
        public static Bitmap DecodeByteArray (byte[] data, int offset, int length) => DecodeByteArray (data, offset, length, null);

        public static Bitmap DecodeByteArray (byte[] data, int offset, int length, Options opts)
            => Decode (new MemoryStream (data, offset, length), opts, null);

        /// <summary>A file that is missing or no image decodes to null, as on Android.</summary>
        public static Bitmap DecodeFile (string pathName, Options opts)
            => File.Exists (pathName) ? Decode (File.OpenRead (pathName), opts, pathName) : null;

        public static Bitmap DecodeStream (Stream stream, Rect outPadding, Options opts)
        {
            var copy = new MemoryStream ();
            stream.CopyTo (copy);
            copy.Position = 0;
            return Decode (copy, opts, null);
        }

        /// <summary>No resources are compiled here: the answer is null, Android's "could not decode".</summary>
        public static Bitmap DecodeResource (Resources res, int id) => null;

        /// <summary>
        /// Fills the options' bounds; with InJustDecodeBounds that is all (null), else the pixels, every
        /// InSampleSize-th one each way (Android takes the power of two at or below the size asked).
        /// </summary>
        static Bitmap Decode (Stream stream, Options opts, string source)
        {
            using (stream)
            using (var codec = SKCodec.Create (stream)) {
                if (codec == null)
                    return null;
                if (opts != null)
                    (opts.OutWidth, opts.OutHeight) = (codec.Info.Width, codec.Info.Height);
                if (opts?.InJustDecodeBounds == true)
                    return null;
                var pixels = SKBitmap.Decode (codec);
                if (pixels == null)
                    return null;
                var sample = 1;
                while (sample * 2 <= (opts?.InSampleSize ?? 1))
                    sample *= 2;
                if (sample > 1) {
                    var sampled = pixels.Resize (pixels.Info.WithSize (Math.Max (1, pixels.Width / sample), Math.Max (1, pixels.Height / sample)), new SKSamplingOptions (SKFilterMode.Linear));
                    pixels.Dispose ();
                    pixels = sampled;
                }
                return new Bitmap (pixels, source);
            }
        }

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
