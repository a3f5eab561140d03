/*
 * Adapts the shared image view model base to a profile cover photo. It supplies a placeholder
 * asset name, the prompt text and a display name, and asks for a rectangular crop. The constructor
 * passes all of its arguments unchanged to the base.
 */
using System;
using static Stormlion.ImageCropper.ImageCropper;

namespace PelraRio.Common.ViewModels.Profile.Header
{
    public class CoverPhotoViewModel : ImageViewModelBase
    {
        public string ImagePlaceholderPath => "default_banner";
        public string SetCoverImageMessage => "Choose a cover photo";

        protected override string ImageDisplayName => "Cover Photo";

        protected override CropShapeType CropShape => CropShapeType.Rectangle;

        /// <summary>
        /// X 2 and Y 1 give crops twice as wide as they are tall, for example 800 by 400.
        /// </summary>
        protected override int CropAspectRatioX => 2;

        protected override int CropAspectRatioY => 1;

        public CoverPhotoViewModel(Guid userId,
                                   string imageName,
                                   bool allowEdit,
                                   IActiveViewModel activeViewModel = null) : base(userId, imageName, allowEdit, activeViewModel)
        {
        }
    }
}
