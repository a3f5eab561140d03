/*
 * Resizes an encoded image by decoding the bytes to a bitmap, letting ImageHelper.Resize choose
 * target dimensions from the original size, the requested size and the upscale flag, then scaling
 * the bitmap to them and re-encoding it through AndroidImageHelper. The result carries the new
 * bytes and the final height and width, or an error notification when any step throws.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Wellaro.LogicCommand;

namespace Wellaro.Xamarin.Images.Droid
{
    public class AndroidResizeImageCommand : AsyncLogicCommand<ResizeImageContext, ResizeImageResult>, IResizeImageCommand
    {
        public override Task<ResizeImageResult> ExecuteAsync(ResizeImageContext request)
        {
            var image = request.OriginalImage;
            try
            {
                Bitmap droidImage = BitmapFactory.DecodeByteArray(image, 0, image.Length);

                var originalImageSize = new Dimension
                {
                    Height = (uint)droidImage.Height,
                    Width = (uint)droidImage.Width
                };

                // The requested size is passed as a Dimension, and ImageHelper.Resize decides how
                // it combines with the original size and the upscale flag.
                var requiredImageSize = new Dimension
                {
                    Height = (uint)request.Height,
                    Width = (uint)request.Width
                };

                Dimension newImageSize = ImageHelper.Resize(originalImageSize: originalImageSize,
                                                            requiredImagedimension: requiredImageSize,
                                                            upScaleImage: request.UpScaleIfImageIsSmaller);

                // The final argument turns off filtering while scaling.
                Bitmap newImage = Bitmap.CreateScaledBitmap(droidImage,
                                                            (int)newImageSize.Width,
                                                            (int)newImageSize.Height,
                                                            false);

                byte[] newImageArray = AndroidImageHelper.ToByteArray(newImage, request.ImageFormat, request.Quality);

                newImage.Recycle();
                GC.Collect();

                // The reported height and width are the computed target, converted back to int for
                // the result.
                return Task.FromResult(new ResizeImageResult
                {
                    ResizedImage = newImageArray,
                    ResizedHeight = (int) newImageSize.Height,
                    ResizedWidth = (int) newImageSize.Width
                });
            }
            catch (Exception e)
            {
                // A failure becomes a TaskResult.Error result that carries the exception message.
                var resizeImageRes = new ResizeImageResult
                {
                    TaskResult = TaskResult.Error,
                    Notification = new Notification(e.Message)
                };
                return Task.FromResult(resizeImageRes);
            }
        }
    }
}
