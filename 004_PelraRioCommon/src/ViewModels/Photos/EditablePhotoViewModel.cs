/*
 * Shows a photo that the user may replace or delete, depending on flags from the navigation
 * bundle, and reports the outcome to the caller as an EditablePhotoNavigationResult. Prepare sets
 * the flags. OptionsCommand raises an action sheet and waits on a TaskCompletionSource for the
 * choice, then routes to the photo-source prompt or the delete confirmation. A replacement goes
 * through the SetPhotoData override, which records that an edit happened. CloseAsync reads that
 * record to return either the new bytes or no action, while a delete closes at once with a Delete
 * result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Media;

namespace PelraRio.Common.ViewModels.Photos
{
    public class EditablePhotoViewModel : BasePhotoViewModel, IMvxViewModel<EditablePhotoBundle, EditablePhotoNavigationResult>
    {
        /// <summary>
        /// Cancelled in ViewDestroy if the view finishes while this is still pending.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        /// <summary>
        /// Expression-bodied, so each read of the property builds a new command object.
        /// </summary>
        public IMvxAsyncCommand DeletePhotoCommand => new MvxAsyncCommand(DeletePhoto);
        public IMvxAsyncCommand OptionsCommand => new MvxAsyncCommand(ShowOptions);

        private bool _optionsVisible;
        public bool OptionsVisible
        {
            get => _optionsVisible;
            set => SetProperty(ref _optionsVisible, value);
        }

        private bool _photoCanBeDeleted;
        private bool _photoCanBeEdited;
        /// <summary>
        /// Set only by SetPhotoData after a permitted edit, and read by CloseAsync to decide
        /// whether to return the new bytes.
        /// </summary>
        private bool _photoWasEdited;

        public EditablePhotoViewModel(MediaService mediaService)
            : base(mediaService)
        {
        }

        public void Prepare(EditablePhotoBundle bundle)
        {
            Prepare(bundle.PhotoData);

            _photoCanBeDeleted = bundle.PhotoCanBeDeleted;
            _photoCanBeEdited = bundle.PhotoCanBeEdited;

            // Example: PhotoCanBeDeleted false and PhotoCanBeEdited true gives true, so the
            // options are reachable but the sheet offers only Edit.
            OptionsVisible = _photoCanBeDeleted || _photoCanBeEdited;
        }

        protected override void SetPhotoData(byte[] data)
        {
            // When editing is not allowed, new data is ignored and no edit is recorded.
            if (!_photoCanBeEdited)
                return;

            base.SetPhotoData(data);

            _photoWasEdited = true;
        }

        private async Task ShowOptions()
        {
            if (!_optionsVisible)
                return;

            // Each sheet callback completes this source. TrySet is used so that a second callback,
            // such as a cancel after a selection, does nothing.
            var optionTcs = new TaskCompletionSource<string>();
            var actionSheetItems = new List<ActionSheetItem>
            {
                new ActionSheetItem("Edit", false, () => optionTcs.TrySetResult("Edit")),
            };

            if (_photoCanBeDeleted)
            {
                actionSheetItems.Add(new ActionSheetItem("Delete", true, () => optionTcs.TrySetResult("Delete")));
            }

            // Dismissing the sheet cancels the source, so the await below throws
            // OperationCanceledException, which is swallowed.
            var actionSheetAction = new ActionSheetAction(null, null, () => optionTcs.TrySetCanceled(), actionSheetItems.ToArray());

            _actionSheetInteraction.Raise(actionSheetAction);

            try
            {
                var selection = await optionTcs.Task;
                if (selection == "Edit")
                {
                    await PresentPhotoSourceOptions();
                }
                else if (selection == "Delete")
                {
                    await DeletePhoto();
                }
            }
            catch (OperationCanceledException)
            {
                // continue on
            }
        }

        private async Task PresentPhotoSourceOptions()
        {
            if (!_photoCanBeEdited)
                return;

            var selection = await ShowPrompt("Edit Photo", "How would you like to choose a photo?", "Gallery", "Camera");
            // Any answer other than "Camera" falls back to the gallery.
            var source = selection == "Camera" ? PhotoSource.Camera : PhotoSource.Gallery;

            // Check for media permissions
            if (source == PhotoSource.Camera)
            {
                var hasCameraAccess = await PermissionsHelper.CheckOrRequest(Plugin.Permissions.Abstractions.Permission.Camera);
                if (hasCameraAccess != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    InvokeShowMessage(ErrorTitle, "Camera access permission is required to take a photo.");
                    return;
                }
            }
            else if (source == PhotoSource.Gallery)
            {
                var hasGalleryAccess = await PermissionsHelper.CheckOrRequest(Plugin.Permissions.Abstractions.Permission.Photos);
                if (hasGalleryAccess != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    InvokeShowMessage(ErrorTitle, "Gallery access permission is required to add a photo.");
                    return;
                }
            }

            var photoBytes = await SelectPhoto(source);
            // A null result leaves the current photo and the edit flag unchanged.
            if (photoBytes != null)
            {
                SetPhotoData(photoBytes);
            }
        }

        /// <summary>
        /// Reached both from DeletePhotoCommand and from the options sheet, so the permission is
        /// checked here.
        /// </summary>
        private async Task DeletePhoto()
        {
            if (!_photoCanBeDeleted)
                return;

            if (await ShowConfirmation("Are you sure?", "Do you want to delete this photo?"))
            {
                // Closes immediately with a Delete action and no bytes. The caller acts on the
                // result.
                await NavigationService.Close(this, new EditablePhotoNavigationResult(PhotoAction.Delete, null));
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only cancels when the view is finishing and the source is still pending, so an
            // already-set result is not overwritten.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted &&
                !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        protected override Task CloseAsync()
        {
            // Without edit permission, the result is always None, regardless of the edit flag.
            if (!_photoCanBeEdited)
                return NavigationService.Close(this, new EditablePhotoNavigationResult(PhotoAction.None, null));

            // Returns the current PhotoData only if SetPhotoData accepted a new photo during this
            // session.
            var result = _photoWasEdited
                ? new EditablePhotoNavigationResult(PhotoAction.Edit, PhotoData)
                : new EditablePhotoNavigationResult(PhotoAction.None, null);

            return NavigationService.Close(this, result);
        }
    }
}
