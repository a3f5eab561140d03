/*
 * Pairs a photo action with optional photo bytes; when photoData is omitted, PhotoData stays null,
 * so readers must check it.
 */
using System;

namespace PelraRio.Common.Models.Navigation.Results
{
    public class EditablePhotoNavigationResult
    {
        public PhotoAction Action { get; }
        public byte[] PhotoData { get; }
        
        public EditablePhotoNavigationResult(PhotoAction action, byte[] photoData = null)
        {
            Action = action;
            PhotoData = photoData;
        }
    }
}
