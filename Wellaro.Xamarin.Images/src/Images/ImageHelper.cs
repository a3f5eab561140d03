using System;

namespace Wellaro.Xamarin.Images
{
    public class Dimension
    {
        public uint Width { get; set; }

        public uint Height { get; set; }
    }

    /// <summary>
    /// Size rules shared by the platform image commands; they work on numbers only.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Size of the encoded image in kilobytes (1 KB = 1024 bytes).
        /// </summary>
        public static double SizeInKB(byte[] image)
        {
            return image.Length / 1024d;
        }

        /// <summary>
        /// The largest size with the original's aspect ratio that fits within the required
        /// dimension. A size that already fits is kept unless upScaleImage is set. A side never
        /// rounds down to 0; an original with a side of 0 is kept as it is.
        /// </summary>
        public static Dimension Resize(Dimension originalImageSize, Dimension requiredImagedimension, bool upScaleImage)
        {
            if (originalImageSize.Width == 0 || originalImageSize.Height == 0)
                return new Dimension { Width = originalImageSize.Width, Height = originalImageSize.Height };

            double scale = Math.Min(requiredImagedimension.Width / (double)originalImageSize.Width,
                                    requiredImagedimension.Height / (double)originalImageSize.Height);

            if (scale >= 1 && !upScaleImage)
                return new Dimension { Width = originalImageSize.Width, Height = originalImageSize.Height };

            return new Dimension
            {
                Width = (uint)Math.Max(1, Math.Round(originalImageSize.Width * scale)),
                Height = (uint)Math.Max(1, Math.Round(originalImageSize.Height * scale))
            };
        }
    }
}
