/*
 * Decodes the request's image bytes into an Android bitmap and reports its pixel height and width,
 * its size in KB and whether it is square, portrait or landscape, returning an already-completed
 * task.
 */
using System.Threading.Tasks;
using Android.Graphics;
using Wellaro.LogicCommand;

namespace Wellaro.Xamarin.Images.Droid
{
    public class AndroidAnalyseImageCommand : AsyncLogicCommand<AnalyseImageContext, AnalyseImageResult>, IAnalyseImageCommand
    {
        public override Task<AnalyseImageResult> ExecuteAsync(AnalyseImageContext request)
        {
            var analyseImageRes = new AnalyseImageResult();

            var image = request.Image;
            try
            {
                Bitmap droidImage = BitmapFactory.DecodeByteArray(image, 0, image.Length);
                analyseImageRes.Height = (uint) droidImage.Height;
                analyseImageRes.Width = (uint) droidImage.Width;
                analyseImageRes.SizeInKB = ImageHelper.SizeInKB(image);

                // Equal sides give Square, a taller image gives Portrait and a wider one
                // Landscape; for example, width 800 and height 600 is Landscape.
                if (droidImage.Width == droidImage.Height)
                    analyseImageRes.Orientation = ImageOrientation.Square;
                else
                    analyseImageRes.Orientation = droidImage.Height > droidImage.Width
                        ? ImageOrientation.Portrait
                        : ImageOrientation.Landscape;

                // The bitmap is recycled once its dimensions have been read, which frees its pixel
                // memory.
                droidImage.Recycle();
                droidImage = null;
            }
            catch(System.Exception e)
            {
                // A failure is added to the result as an error notification instead of being
                // thrown, and any fields set before it keep their values.
                analyseImageRes.Notification.Add($"Analyse Image failed: {e.Message}", NotificationSeverity.Error);
            }

            return Task.FromResult(analyseImageRes);
        }
    }
}
