using System.Threading.Tasks;
using Wellaro.LogicCommand;

namespace Wellaro.Xamarin.Images
{
    public enum ImageFormat
    {
        Jpeg,
        Png
    }

    public enum ImageOrientation
    {
        Portrait,
        Landscape,
        Square
    }

    public interface IResizeImageCommand : IAsyncLogicCommand<ResizeImageContext, ResizeImageResult>
    {
    }

    public interface IConvertImageCommand : IAsyncLogicCommand<ConvertImageContext, ConvertImageResult>
    {
    }

    public interface IAnalyseImageCommand : IAsyncLogicCommand<AnalyseImageContext, AnalyseImageResult>
    {
    }

    /// <summary>
    /// The platform's image tools: convert and resize encoded images.
    /// </summary>
    public interface IImageTools
    {
        Task<ConvertImageResult> ConvertImageAsync(ConvertImageContext context);

        Task<ResizeImageResult> ResizeImageAsync(ResizeImageContext context);
    }

    /// <summary>
    /// Scale the encoded image to fit Width x Height, keeping its aspect ratio. A smaller image is
    /// only enlarged when UpScaleIfImageIsSmaller is set. The result is encoded as ImageFormat
    /// (JPEG unless set) at Quality (100 unless set).
    /// </summary>
    public class ResizeImageContext
    {
        public byte[] OriginalImage { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool UpScaleIfImageIsSmaller { get; set; }

        public ImageFormat ImageFormat { get; set; } = ImageFormat.Jpeg;

        public int Quality { get; set; } = 100;
    }

    public class ResizeImageResult : CommandResult
    {
        public byte[] ResizedImage { get; set; }

        public int ResizedWidth { get; set; }

        public int ResizedHeight { get; set; }
    }

    /// <summary>
    /// Re-encode the image as Format (JPEG unless set) at Quality (100 unless set).
    /// </summary>
    public class ConvertImageContext
    {
        public byte[] OriginalImage { get; set; }

        public ImageFormat Format { get; set; } = ImageFormat.Jpeg;

        public int Quality { get; set; } = 100;
    }

    public class ConvertImageResult : CommandResult
    {
        public byte[] ConvertedImage { get; set; }
    }

    public class AnalyseImageContext
    {
        public byte[] Image { get; set; }
    }

    public class AnalyseImageResult : CommandResult
    {
        public uint Width { get; set; }

        public uint Height { get; set; }

        public double SizeInKB { get; set; }

        public ImageOrientation Orientation { get; set; }
    }
}
