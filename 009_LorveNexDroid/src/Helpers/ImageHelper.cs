/*
 * Static helpers to capture, pick, orient, recompress and downsample images. OpenCameraForResult
 * and PickPhotoForResult create a new uniquely named file under PictureInfo._temp and store it in
 * the shared PictureInfo._file before launching the chooser. GetPhotoDataFromTemporaryStorage
 * later reads that same field, so one of the launchers must run first. It copies the file into the
 * pictures directory, rotates it per EXIF, rewrites it as JPEG, deletes the temporary original and
 * returns the bytes. GetBitmapDataFromUri does the same rotate-and-compress for a content URI,
 * entirely in memory.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using System.IO;
using PelraRio;
using PelraRio.Common.AppStart.Config;
using LorveNex.Droid.Extensions;
using MvvmCross;
using AndroidUri = Android.Net.Uri;
using Environment = Android.OS.Environment;

namespace LorveNex.Droid.Helpers
{
    public static class ImageHelper
    {
        private static readonly IAppConfig _appConfig;

        /// <summary>
        /// Runs on first use of any member, so IAppConfig must already be registered in the
        /// MvvmCross container by then.
        /// </summary>
        static ImageHelper()
        {
            _appConfig = Mvx.IoCProvider.Resolve<IAppConfig>();
        }

        /// <summary>
        /// Reads the EXIF orientation tag from the file, defaulting to Normal when the tag is
        /// absent, and passes it to the integer overload.
        /// </summary>
        private static Bitmap OrientBitmap(Activity activity, Bitmap bitmap, string filePath)
        {
            int orientation;

            using (var exif = new ExifInterface(filePath))
            {
                if (exif == null)
                {
                    return bitmap;
                }

                orientation = (int)
                    exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
            }

            return OrientBitmap(activity, bitmap, orientation);
        }

        /// <summary>
        /// Only the three pure rotation values build a matrix. Normal, mirrored and any other
        /// values return the input bitmap unchanged.
        /// </summary>
        private static Bitmap OrientBitmap(Activity activity, Bitmap bitmap, int orientation)
        {
            Matrix matrix = null;
            switch (orientation)
            {
                case (int)Orientation.Rotate90:
                    matrix = new Matrix();
                    matrix.PreRotate(90);
                    break;
                case (int)Orientation.Rotate180:
                    matrix = new Matrix();
                    matrix.PreRotate(180);
                    break;
                case (int)Orientation.Rotate270:
                    matrix = new Matrix();
                    matrix.PreRotate(270);
                    break;
            }

            if (matrix != null)
            {
                // Produces a new rotated bitmap. For 90 and 270 degrees the dimensions swap, so
                // 4000x3000 becomes 3000x4000.
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
            }

            return bitmap;
        }

        /// <summary>
        /// The URI is opened twice because decoding consumes the first stream, and EXIF needs a
        /// fresh read from the start. InSampleSize 1 decodes at full resolution.
        /// </summary>
        public static byte[] GetBitmapDataFromUri(Activity activity, AndroidUri uri, float? compressionRatio)
        {
            Bitmap bitmap;
            using (Stream stream = activity.ContentResolver.OpenInputStream(uri))
            {
                bitmap = BitmapFactory.DecodeStream(stream, null,
                    new BitmapFactory.Options
                    {
                        InSampleSize = 1
                    });
            }

            int orientation;

            using (var stream = activity.ContentResolver.OpenInputStream(uri))
            {
                using (var exif = new ExifInterface(stream))
                {
                    orientation = (int)
                    (exif != null
                        ? exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal)
                        : (int)Orientation.Normal);
                }
            }

            bitmap = OrientBitmap(activity, bitmap, orientation);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Quality is compressionRatio times 100, truncated; 0.75 gives 75. A null ratio
                // makes the cast throw, so callers must pass a value.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, (int)(compressionRatio * 100), memoryStream);
                byte[] bitmapData = memoryStream.ToArray();
                // The JPEG bytes are already copied out by ToArray, so the bitmap's pixel memory
                // can be released before returning.
                bitmap.Recycle();

                return bitmapData;
            }
        }

        public static byte[] GetPhotoDataFromTemporaryStorage(Activity activity, float? compressionRatio)
        {
            // Works on a copy in the pictures directory, which is the file that is rotated,
            // overwritten and returned.
            string internalStorageFile = CopyToExternalStorage(PictureInfo._file);
            Bitmap bitmap;
            using (BitmapFactory.Options options = new BitmapFactory.Options())
            {
                bitmap = BitmapFactory.DecodeFile(internalStorageFile, options);
            }

            bitmap = OrientBitmap(activity, bitmap, internalStorageFile);

            // FileMode.Create truncates the copy, so the rotated JPEG replaces its contents in
            // place.
            using (var outputStream = new FileStream(internalStorageFile, FileMode.Create))
            {
                bitmap.Compress(
                    Bitmap.CompressFormat.Jpeg, (int)(compressionRatio * 100), outputStream);
            }

            // Removes the temporary original under PictureInfo._temp once the copy has been
            // rewritten.
            if (File.Exists($"{PictureInfo._temp}/{PictureInfo._file.Name}"))
            {
                File.Delete($"{PictureInfo._temp}/{PictureInfo._file.Name}");
            }

            // Asks the media scanner to index the rewritten file so other apps can see it.
            MediaScannerConnection.ScanFile(activity, new string[] { internalStorageFile }, null, null);

            GC.Collect();
            return File.ReadAllBytes(internalStorageFile);
        }

        /// <summary>
        /// Copies the file, keeping its name, into the pictures directory and returns the new path.
        /// Any exception, including a null argument, is logged and turned into a null return.
        /// </summary>
        private static string CopyToExternalStorage(Java.IO.File imageFile)
        {
            try
            {
                if (imageFile == null) throw new ArgumentNullException("imageFile");
                var directory = $"{FileSystemUtils.GetDirectoryForPictures()}/";
                var photoFilePath = System.IO.Path.Combine(directory, imageFile.Name);

                using (var output = new FileStream(photoFilePath, FileMode.Create))
                using (var input = new FileStream(imageFile.AbsolutePath, FileMode.Open))
                    input.CopyTo(output);

                return photoFilePath;
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
                return null;
            }
        }

        public static void OpenCameraForResult(Activity activity, int requestId)
        {
            FileSystemUtils.CreateDirectoryForPictures();

            // A Guid in the name keeps each capture from overwriting an earlier one; the file
            // object is stored for GetUri and later processing.
            PictureInfo._file = new Java.IO.File(PictureInfo._temp, string.Format("Photo_{0}.jpg", Guid.NewGuid()));

            Intent intent = new Intent(MediaStore.ActionImageCapture);
            // The camera is given a FileProvider URI for that file as its output target, so the
            // full image is written there and not returned in the result intent.
            intent.PutExtra(MediaStore.ExtraOutput, GetUri(activity));
            activity.StartActivityForResult(Intent.CreateChooser(intent, "Take Picture"), requestId);
        }

        public static void PickPhotoForResult(Activity activity, int requestId)
        {
            Intent mediaChooser = new Intent(Intent.ActionGetContent);
            mediaChooser.SetType("image/*");

            FileSystemUtils.CreateDirectoryForPictures();

            // Picking sets up PictureInfo._file the same way as capturing, so the shared state is
            // consistent whichever launcher ran.
            PictureInfo._file = new Java.IO.File(PictureInfo._temp, string.Format("Photo_{0}.jpg", Guid.NewGuid()));

            mediaChooser.PutExtra(MediaStore.ExtraOutput, GetUri(activity));
            activity.StartActivityForResult(Intent.CreateChooser(mediaChooser, "Select Picture"), requestId);
        }

        private static AndroidUri GetUri(Activity activity)
        {
            // The authority is the package name plus ".fileprovider" and must match a FileProvider
            // configured for the app, or the URI cannot be created.
            return FileProvider.GetUriForFile(activity,
                $"{_appConfig.AndroidPackageName}.fileprovider", PictureInfo._file);
        }

        /// <summary>
        /// Two-pass decode. The first pass with InJustDecodeBounds reads only the image dimensions
        /// without allocating pixels. SampleToSize then sets up the options from those bounds and
        /// the requested width and height.
        /// </summary>
        public static Bitmap DecodeBitmapForSize(byte[] data, int width, int height)
        {
            BitmapFactory.Options options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            BitmapFactory.DecodeByteArray(data, 0, data.Length, options);
            options.SampleToSize(width, height);

            // Must be reset, because with InJustDecodeBounds still true the second decode would
            // return no bitmap.
            options.InJustDecodeBounds = false;

            return BitmapFactory.DecodeByteArray(data, 0, data.Length, options);
        }

        /// <summary>
        /// Same two-pass bounds-then-decode approach as the byte-array overload, reading from a
        /// file path instead.
        /// </summary>
        public static Bitmap DecodeBitmapForSize(string path, int width, int height)
        {
            BitmapFactory.Options options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            BitmapFactory.DecodeFile(path, options);
            options.SampleToSize(width, height);

            options.InJustDecodeBounds = false;

            return BitmapFactory.DecodeFile(path, options);
        }
    }
}
