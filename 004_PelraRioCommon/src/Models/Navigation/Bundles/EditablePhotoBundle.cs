using PelraRio.Common.Services.Media;
using MvvmCross;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    public class EditablePhotoBundle
    {
        public bool PhotoCanBeEdited { get; private set; }
        public bool PhotoCanBeDeleted { get; private set; }
        public byte[] PhotoData { get; private set; }
        /// <summary>
        /// Resolved from the IoC container on every access, so MediaService must be registered
        /// before the path constructor runs.
        /// </summary>
        private MediaService _mediaService => Mvx.IoCProvider.Resolve<MediaService>();

        /// <param name="photoCanBeDeleted">Whether or not the user can delete a photo on this screen</param>
        /// <param name="photoCanBeEdited">Whether or not the user can edit a photo on this screen</param>
        private EditablePhotoBundle(bool photoCanBeDeleted, bool photoCanBeEdited)
        {
            PhotoCanBeDeleted = photoCanBeDeleted;
            PhotoCanBeEdited = photoCanBeEdited;
        }

        /// <param name="photoData">Photo data for image, can be null, null will present empty image control</param>
        /// <param name="photoCanBeDeleted">Whether or not the user can delete a photo on this screen</param>
        /// <param name="photoCanBeEdited">Whether or not the user can edit a photo on this screen</param>
        public EditablePhotoBundle(byte[] photoData, bool photoCanBeDeleted, bool photoCanBeEdited) : this(photoCanBeDeleted, photoCanBeEdited)
        {
            PhotoData = photoData;
        }

        /// <param name="photoPath">Photo path to load data from, can be blank/null/whitespace, which will present empty image control</param>
        /// <param name="photoCanBeDeleted">Whether or not the user can delete a photo on this screen</param>
        /// <param name="photoCanBeEdited">Whether or not the user can edit a photo on this screen</param>
        public EditablePhotoBundle(string photoPath, bool photoCanBeDeleted, bool photoCanBeEdited) : this(photoCanBeDeleted, photoCanBeEdited)
        {
            // The media service is called during construction, so building this bundle performs
            // the photo load.
            var photoDataResult = _mediaService.GetUserPhotoData(photoPath);

            if (photoDataResult.Success)
            {
                PhotoData = photoDataResult.Payload;
                return;
            }

            // On failure PhotoData stays null and the screen shows an empty image; the failure is
            // only logged and nothing is thrown.
            LoggingService.LogServiceResult(photoDataResult);
        }
    }
}
