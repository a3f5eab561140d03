/*
 * Re-encodes an image byte array in the requested format and quality by decoding it to a bitmap
 * and compressing it again through AndroidImageHelper, returning an already-completed task.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Wellaro.LogicCommand;

namespace Wellaro.Xamarin.Images.Droid
{
    public class AndroidConvertImageCommand : AsyncLogicCommand<ConvertImageContext, ConvertImageResult>, IConvertImageCommand
    {
        public override Task<ConvertImageResult> ExecuteAsync(ConvertImageContext request)
        {
            try
            {
                var convertImageRes = new ConvertImageResult();

                Bitmap droidImage = BitmapFactory.DecodeByteArray(request.OriginalImage, 0, request.OriginalImage.Length);

                convertImageRes.ConvertedImage = AndroidImageHelper.ToByteArray(droidImage, request.Format, request.Quality);

                droidImage.Recycle();
                // The decoded bitmap is recycled and a garbage collection is forced to release its
                // memory before the result is returned.
                GC.Collect();

                return Task.FromResult(convertImageRes);
            }
            catch (Exception e)
            {
                // Errors come back as a result marked TaskResult.Error that carries the exception
                // message, rather than as a faulted task.
                var convertImageRes = new ConvertImageResult
                {
                    TaskResult = TaskResult.Error,
                    Notification = new Notification(e.Message)
                };
                return Task.FromResult(convertImageRes);
            }
        }
    }
}
