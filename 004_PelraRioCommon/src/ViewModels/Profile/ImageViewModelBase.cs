/*
 * Base class for an editable or read-only user image; subclasses supply the display name and crop
 * settings. Setting ImageName refreshes the derived visibility flags and starts loading the image
 * bytes and local file path through MediaService and FileManager. When editing is allowed,
 * AddOrEdit drives a chain of prompts raised through the owning active view model: pick gallery or
 * camera, check permission, select a photo, crop it, then store the result as the new ImageName.
 * Each completed crop or delete sends an ImageHasChanged message carrying that active view model.
 * The ImageHasChanged property compares the current name with the name given at construction.
 */
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Media;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Permissions.Abstractions;
using Stormlion.ImageCropper;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using PelraRio.Common.Extensions;

namespace PelraRio.Common.ViewModels.Profile
{
    public abstract class ImageViewModelBase : MvxViewModel
    {
        /// <summary>
        /// Owner that shows the prompts, messages and toasts and selects photos; it is required
        /// when AllowEdit is true.
        /// </summary>
        private readonly IActiveViewModel _activeViewModel;
        private string _imageName;
        private string _imagePath;
        private byte[] _imageData;
        private readonly MediaService MediaService = Mvx.IoCProvider.Resolve<MediaService>();

        protected abstract string ImageDisplayName { get; }
        protected abstract ImageCropper.CropShapeType CropShape { get; }
        protected abstract int CropAspectRatioX { get;  }
        protected abstract int CropAspectRatioY { get; }

        public Guid UserId { get; }
        public bool AllowEdit { get; private set; }
        public IMvxCommand AddOrEditCommand => new MvxCommand(AddOrEdit);
        public string PreviousImageName { get; private set; }
        /// <summary>
        /// PreviousImageName is only set in the constructor, so this stays true until ImageName is
        /// set back to the original name.
        /// </summary>
        public bool ImageHasChanged => PreviousImageName != ImageName;
        /// <summary>
        /// With no image, a read-only view shows a placeholder and an editable one shows the add
        /// control; the two flags are never both true.
        /// </summary>
        public bool ShowImagePlaceholder => string.IsNullOrWhiteSpace(ImageName) && !AllowEdit;
        public bool HasImage => !string.IsNullOrWhiteSpace(ImageName);
        public bool ShowAddImage => string.IsNullOrWhiteSpace(ImageName) && AllowEdit;
        public string ImageName
        {
            get => _imageName;
            set
            {
                SetProperty(ref _imageName, value);
                RaisePropertyChanged(nameof(HasImage));
                RaisePropertyChanged(nameof(ImageHasChanged));
                RaisePropertyChanged(nameof(ShowImagePlaceholder));
                RaisePropertyChanged(nameof(ShowAddImage));
                // LoadImage is started without being awaited, so the setter returns before
                // ImageData and ImagePath are updated.
                LoadImage();
            }
        }
        public string ImagePath
        {
            get => _imagePath;
            private set => SetProperty(ref _imagePath, value);
        }
        public bool HasImageData => ImageData != null;
        public byte[] ImageData
        {
            get => _imageData;
            protected set
            {
                SetProperty(ref _imageData, value);
                RaisePropertyChanged(nameof(HasImageData));
            }
        }

        public ImageViewModelBase(
            Guid userId,
            string imageName,
            bool allowEdit,
            IActiveViewModel activeViewModel = null)
        {
            // The user id is used as the key for media lookups and file paths. Editing needs an
            // owner because every prompt is raised through it.
            if (userId == Guid.Empty)
                throw new ArgumentOutOfRangeException($"{userId} is required.");

            if (allowEdit && activeViewModel == null)
            {
                throw new ArgumentException("activeViewModel is required for editing");
            }

            UserId = userId;
            // C# assigns right to left, so PreviousImageName is set before the ImageName setter
            // runs and ImageHasChanged starts as false. The setter also starts the first image
            // load.
            ImageName = PreviousImageName = imageName;
            AllowEdit = allowEdit;
            _activeViewModel = activeViewModel;
        }

        /// <summary>
        /// An empty name clears both values. On success ImageData gets the payload, and ImagePath
        /// gets the first file that exists: first the other-user folder, then, only for the
        /// signed-in user, the user's own data folder. If neither file exists, ImagePath keeps its
        /// earlier value. An unsuccessful result clears both values, and exceptions are logged.
        /// </summary>
        private async Task LoadImage()
        {
            if (string.IsNullOrWhiteSpace(ImageName))
            {
                ImageData = null;
                ImagePath = null;
                return;
            }

            try
            {
                var mediaServiceResult = await MediaService.GetOtherUserPhotoData(ImageName, UserId.ToString());
                ImageData = mediaServiceResult.Success? mediaServiceResult.Payload : null;

                if (mediaServiceResult.Success)
                {
                    var filePath = FileManager.GetOtherUserDataPath(UserId.ToString()) + "/" + ImageName;

                    if (!File.Exists(filePath))
                    {
                        if(UserId == new Guid(LoginManager.UserId))
                        {
                            filePath = FileManager.GetUserDataPath() + "/" + ImageName;
                            if (!File.Exists(filePath))
                                return;
                        }
                        else
                            return;
                    }
                    ImagePath = filePath;
                }
                else
                {
                    ImagePath = null;
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Error loading profile image");
            }
        }

        /// <summary>
        /// With an image, the user picks Edit, which leads to the gallery-or-camera prompt, or
        /// Delete, which asks for confirmation. Without an image, the gallery-or-camera prompt is
        /// shown directly. Cancel or No at any step does nothing.
        /// </summary>
        private void AddOrEdit()
        {
            if (!AllowEdit)
                return;

            if (HasImage)
            {
                var editOrRemoveAction = new PromptAction(
                    "Edit " + ImageDisplayName,
                    "Would you like to edit or delete photo?",
                    PromptAction.Button.Edit.ToName(), PromptAction.Button.Delete.ToName(),
                    answer =>
                    {
                        if (answer == PromptAction.Button.Edit.ToName())
                        {
                            var addEditAction = new PromptAction(
                                "Edit " + ImageDisplayName,
                                $"How would you like to choose a photo?",
                                PromptAction.Button.Gallery.ToName(),
                                PromptAction.Button.Camera.ToName(),

                                async action =>
                                {
                                    if (action == PromptAction.Button.Gallery.ToName())
                                    {
                                        await AddPhotoFromSource(PhotoSource.Gallery);
                                    }
                                    else if (action == PromptAction.Button.Camera.ToName())
                                    {
                                        await AddPhotoFromSource(PhotoSource.Camera);
                                    }
                                },
                                PromptAction.Button.Cancel.ToName());

                            _activeViewModel.PromptInteraction.Raise(addEditAction);
                        }
                        else if (answer == PromptAction.Button.Delete.ToName())
                        {
                            var deleteAction = new PromptAction(
                                "Are you sure?",
                                "Do you want to delete this photo?",
                                PromptAction.Button.Yes.ToName(),
                                PromptAction.Button.No.ToName(),
                                deleteAnswer =>
                                {
                                    if (deleteAnswer == PromptAction.Button.Yes.ToName())
                                    {
                                        // Clearing the name also clears ImageData and ImagePath
                                        // through LoadImage. The message carries the owner so a
                                        // subscriber can tell which screen the image belongs to.
                                        ImageName = null;
                                        MessagingCenter.Send(this, "ImageHasChanged", _activeViewModel);
                                    }
                                });

                            _activeViewModel.PromptInteraction.Raise(deleteAction);
                        }
                    }, PromptAction.Button.Cancel.ToName());

                _activeViewModel.PromptInteraction.Raise(editOrRemoveAction);
            }
            else
            {
                var addAction = new PromptAction(
                    "Add " + ImageDisplayName,
                    $"How do you want to add a photo?",
                    PromptAction.Button.Gallery.ToName(),
                    PromptAction.Button.Camera.ToName(),

                    async answer =>
                    {
                        if (answer == PromptAction.Button.Gallery.ToName())
                        {
                            await AddPhotoFromSource(PhotoSource.Gallery);
                        }
                        else if (answer == PromptAction.Button.Camera.ToName())
                        {
                            await AddPhotoFromSource(PhotoSource.Camera);
                        }
                    },
                    PromptAction.Button.Cancel.ToName());

                _activeViewModel.PromptInteraction.Raise(addAction);
            }
        }

        private async Task AddPhotoFromSource(PhotoSource source)
        {
            if (source == PhotoSource.Camera)
            {
                // Permission is checked or requested for the chosen source. A denial shows an
                // error through the owner and stops before any photo is selected.
                PermissionStatus hasCameraAccess = await PermissionsHelper.CheckOrRequest(Permission.Camera, false);
                if (hasCameraAccess != PermissionStatus.Granted)
                {
                    _activeViewModel.InvokeShowMessage("Error", "Camera access permission is required to use this feature");
                    return;
                }
            }
            else if (source == PhotoSource.Gallery)
            {
                PermissionStatus hasGalleryAccess = await PermissionsHelper.CheckOrRequest(Permission.Photos, false);
                if (hasGalleryAccess != PermissionStatus.Granted)
                {
                    _activeViewModel.InvokeShowMessage("Error", "Gallery access permission is required to use this feature");
                    return;
                }
            }

            // CropImage ignores a null result.
            var photoBytes = await _activeViewModel.SelectPhoto(source);
            CropImage(photoBytes);
        }

        private void CropImage(byte[] imageBytes)
        {
            if (imageBytes == null)
                return;

            try
            {
                // The selected bytes are first stored as a temporary photo in the user data folder
                // so the cropper can open them from a path. The success and failure callbacks both
                // delete that temporary file.
                var tempImageName = MediaService.StorePhoto(imageBytes);
                var tmpImagePath = FileManager.GetUserDataPath() + "/" +  tempImageName;

                var imageCropper = new ImageCropper
                {
                    CropShape = CropShape,
                    AspectRatioX = CropAspectRatioX,
                    AspectRatioY = CropAspectRatioY,

                    Success = (modifiedimage) =>
                    {
                        // Runs on the main thread because setting ImageName raises property
                        // changes for bound views and starts a load. The cropped file is stored
                        // again as a new photo, its name becomes ImageName, and only then is the
                        // change message sent.
                        InvokeOnMainThread(() =>
                        {
                            var byteArr = File.ReadAllBytes(modifiedimage);
                            ImageName = MediaService.StorePhoto(byteArr);
                            MediaService.DeleteExistingPhoto(tmpImagePath);
                            MessagingCenter.Send(this, "ImageHasChanged", _activeViewModel);
                        });
                    },

                    Faiure = () =>
                    {
                        MediaService.DeleteExistingPhoto(tmpImagePath);
                    }
                };

                imageCropper.Show(null, tmpImagePath);
            }
            catch (Exception e)
            {
                // Failures while storing the temporary photo or opening the cropper are shown as a
                // toast through the owner and logged.
                _activeViewModel.InvokeToast("Cropping error. Please try again.", null, "FontAwesome5BrandsRegular", "#f7b73a");
                LoggingService.LogException(e, "Error in ImageCropping");
            }
        }
    }
}
