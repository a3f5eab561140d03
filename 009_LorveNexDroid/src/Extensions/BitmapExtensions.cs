using Android.Graphics;

namespace LorveNex.Droid.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// After a bounds-only decode, sets the largest power-of-two sample size that keeps the
        /// image at least width by height, e.g. 4000x3000 for 1000x700 samples by 4.
        /// </summary>
        public static void SampleToSize(this BitmapFactory.Options options, int width, int height)
        {
            var sampleSize = 1;
            while (options.OutWidth / (sampleSize * 2) >= width && options.OutHeight / (sampleSize * 2) >= height)
                sampleSize *= 2;

            options.InSampleSize = sampleSize;
        }
    }
}
