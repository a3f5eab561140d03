/*
 * Adds no members to BasePhotoViewModel and only passes the media service to its constructor.
 */
using PelraRio.Common.Services.Media;

namespace PelraRio.Common.ViewModels.Photos
{
    public class ReadonlyPhotoViewModel : BasePhotoViewModel
    {
        public ReadonlyPhotoViewModel(MediaService mediaService)
            : base(mediaService)
        {
        }
    }
}
