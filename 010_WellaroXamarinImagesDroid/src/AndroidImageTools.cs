/*
 * Implements IImageTools on Android by creating a new convert or resize command for each call and
 * awaiting it, so callers receive that command's result object as it is.
 */
using System.Threading.Tasks;

namespace Wellaro.Xamarin.Images.Droid
{
    public class AndroidImageTools : IImageTools
    {
        public async Task<ConvertImageResult> ConvertImageAsync(ConvertImageContext context)
        {
            var command = new AndroidConvertImageCommand();
            return await command.ExecuteAsync(context);
        }

        public async Task<ResizeImageResult> ResizeImageAsync(ResizeImageContext context)
        {
            var command = new AndroidResizeImageCommand();
            return await command.ExecuteAsync(context);
        }
    }
}
