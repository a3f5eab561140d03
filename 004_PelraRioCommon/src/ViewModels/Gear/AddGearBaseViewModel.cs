using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;
using PelraRio.Common.Services;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Media;
using MvvmCross;
using PelraRio.Common.Models.Enums;
using Plugin.Permissions.Abstractions;
using PelraRio.Common.Services.Device;
using Nito.AsyncEx;
using System.Threading;
using PelraRio.Common.Models.Interaction;
using JalvoTro.Shared.Enums;

namespace PelraRio.Common.ViewModels.Gear
{
    /// <summary>
    /// Abstraction providing base functionality for editing gear added via GearFamily or UserGear tables
    /// (dealer info not considered)
    /// </summary>
    /// <typeparam name="TUserGear">Generic -- the type of the UserGear model this vm maps back to upon save</typeparam>
    public abstract class AddGearBaseViewModel<TUserGear> : ViewModelBase, IMvxViewModel<int?, IEnumerable<UserGear>> where TUserGear : UserGear
    {
        /// <summary>
        /// Abstract add/edit form: Prepare records the id, Initialize loads the image, and closing
        /// asks first when notes or photo changed.
        /// </summary>
        protected int? ExistingGearId;
        private MvxInteraction<AcknowledgeAction> _acknowledgeGearLoadErrorInteraction = new MvxInteraction<AcknowledgeAction>();
        
        /// <summary>
        /// Determines if the logic imposed within this class is sufficient to save the gear
        /// Ensures that all gear being saved has the required fields populated for inheriting derivatives of this class
        /// </summary>
        protected abstract bool RequiredFieldsArePopulated { get; }
        protected abstract string AnglrImageForGear { get; }
        protected abstract TUserGear ExistingGear { get; set; }
        
        // TaskCompletionSource for the close 
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        /// <summary>
        /// Subclasses extend this with their own fields so the close prompt also covers them.
        /// </summary>
        protected virtual bool FormHasUnsavedData => UserHasEnteredNotes || ImageHasChanged;
        protected bool ImageHasChanged { get; private set; }
        protected bool ImageIsUserProvided { get; set; }
        public bool IsEditingExistingGear { get; private set; }
        /// <summary>
        /// True when an id was given but no gear was found, which triggers the error prompt on
        /// appearing.
        /// </summary>
        private bool DidFailToLookUpExistingGear => IsEditingExistingGear && ExistingGear == null;
        public IMvxInteraction<AcknowledgeAction> AcknowledgeGearLoadErrorInteraction => _acknowledgeGearLoadErrorInteraction;
        
        /// <summary>
        /// Blank or placeholder notes count as entered only if the saved gear had notes, for
        /// example clearing "Red rocks" counts; otherwise any difference from the saved notes
        /// counts.
        /// </summary>
        protected bool UserHasEnteredNotes => string.IsNullOrWhiteSpace(Notes) || Notes?.Trim() == NotesPlaceholderText?.Trim()
            ? !string.IsNullOrWhiteSpace(ExistingGear?.Notes)
            : Notes != ExistingGear?.Notes;

        /// <summary>
        /// Used to provide this view model with an ID. This ID is then immediately mapped back to a UserGear instance in order to
        /// prepopulate the form with previously entered user values upon a call to `Initialize`.
        /// </summary>
        public virtual void Prepare(int? recordId)
        {
            // A null id means a new item; any value puts the form in edit mode even if lookup
            // later fails.
            if (recordId.HasValue)
            {
                IsEditingExistingGear = true;
            }
            
            ExistingGearId = recordId;
        }
        
        public override async Task Initialize()
        {
            // The image is loaded before base initialization so the first bind already has it or a
            // download is in flight.
            await InitializeImageData();
            await base.Initialize();
        }
        
        private Task InitializeImageData()
        {
            _imageDownloadCts?.Cancel();

            // An empty saved URL clears any image; null is not treated the same way.
            if (ExistingGear?.ImageUrl == string.Empty)
            {
                ImageData = null;
            }

            if (ImageIsUserProvided)
            {
                // When the user photo cannot be read, the flag is cleared so the catalogue image
                // is loaded as a fallback.
                var imageDataRequest = _mediaService.GetUserPhotoData(ExistingGear.ImageUrl);
                if (imageDataRequest.Success)
                {
                    ImageData = imageDataRequest.Payload;
                    return Task.CompletedTask;
                }
                
                LoggingService.LogServiceResult(imageDataRequest);
                ImageIsUserProvided = false;
            }

            return LoadAnglrImage(AnglrImageForGear);
        }

        protected async Task LoadAnglrImage(string imageUrl)
        {
            // The lock serialises loads so a slower earlier download cannot finish after a newer
            // one.
            using (await _imageLock.LockAsync())
            {
                // A user photo set while waiting for the lock must not be replaced by the
                // catalogue image.
                if (ImageIsUserProvided)
                {
                    return;
                }
                
                byte[] imageData = null;
                if (!string.IsNullOrWhiteSpace(imageUrl))
                {
                    try
                    {
                        if (_imageDownloadCts != null)
                        {
                            _imageDownloadCts.Cancel();
                            _imageDownloadCts.Dispose();
                        }
                        _imageDownloadCts = new CancellationTokenSource();

                        var imageDataRequest =
                            await _mediaService.GetAnglrPhotoData(imageUrl, ZaldevanMediaType.GearItem, _imageDownloadCts.Token);
                        if (imageDataRequest.Success)
                        {
                            imageData = imageDataRequest.Payload;
                        }
                        else
                        {
                            LoggingService.LogServiceResult(imageDataRequest);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancelled load returns without touching ImageData, leaving the newer
                        // load to set it.
                        return;
                    }
                }

                // Reached on an empty URL or a failed request too, which clears the image.
                ImageData = imageData;
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Runs on appearing rather than during Initialize so the interaction has a bound view
            // to show the error.
            if (DidFailToLookUpExistingGear)
            {
                var acknowledgeAction = new AcknowledgeAction("Error", $"There was an error retrieving the item to edit", async () =>
                {
                    await CloseCommand.ExecuteAsync();
                });
                _acknowledgeGearLoadErrorInteraction.Raise(acknowledgeAction);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
            {
                // cleanup anything necessary
                if (CloseCompletionSource != null 
                    && !CloseCompletionSource.Task.IsCompleted 
                    && !CloseCompletionSource.Task.IsFaulted)
                {
                    // Cancels any caller still awaiting the close result so it doesn't wait
                    // forever after the view is gone.
                    CloseCompletionSource.TrySetCanceled();
                }
                
                _imageDownloadCts?.Cancel();
                _imageDownloadCts?.Dispose();
                _imageDownloadCts = null;
            }

            base.ViewDestroy(viewFinishing);
        }

        #region Image handling

        private byte[] _imageData;
        public byte[] ImageData { get => _imageData; set => SetProperty(ref _imageData, value); }

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private CancellationTokenSource _imageDownloadCts = null;
        private readonly AsyncLock _imageLock = new AsyncLock();
        #endregion
        
        #region Auto populated simple fields

        private string _notes;
        public string Notes { get => _notes; set => SetProperty(ref _notes, value); }
        
        #endregion

        protected List<UserGear> _newOrEditedUserGear = new List<UserGear>();

        public virtual string NotesPlaceholderText { get; } = "Add any other additional notes here...";

        #region Commands 

        #region Add Photo

        /// <summary>
        /// First prompt to ask the user how they'd like to add a photo 
        /// </summary>
        public IMvxCommand AddPhotoCommand => new MvxCommand(() =>
        {
            // prompt answer action
            async void AddPhotoPromptAnswerCallback(string answer)
            {
                // Any answer other than "Gallery" opens the camera, including a dismissed prompt.
                if (answer == "Gallery")
                {
                    await AddPhoto(PhotoSource.Gallery);
                }
                else
                {
                    await AddPhoto(PhotoSource.Camera);
                }
            }
            
            var promptAction = new PromptAction("Add Gear Image", "How do you want to add a photo?", 
                "Gallery", "Camera", AddPhotoPromptAnswerCallback, null);
            _promptInteraction.Raise(promptAction);
        });

        /// <summary>
        /// Removing the user photo falls back to the catalogue image, and the change still counts
        /// as unsaved.
        /// </summary>
        private void DeletePhoto()
        {
            ImageData = null;
            ImageHasChanged = true;
            ImageIsUserProvided = false;
            _ = LoadAnglrImage(AnglrImageForGear);
        }

        /// <summary>
        /// ImageIsUserProvided is set last; a catalogue load waiting on the lock only checks it
        /// there.
        /// </summary>
        private void SetNewPhoto(byte[] photoData)
        {
            ImageHasChanged = true;
            ImageData = photoData;
            ImageHasChanged = true;
            ImageIsUserProvided = true;
        }

        public IMvxAsyncCommand OpenPhotoCommand => new MvxAsyncCommand(OpenPhoto);

        private async Task OpenPhoto()
        {
            var navBundle = new EditablePhotoBundle(ImageData, ImageIsUserProvided, true);
            var navResult = await ShowViewModelForResult<EditablePhotoViewModel, EditablePhotoBundle, EditablePhotoNavigationResult>(navBundle);

            // A null result, such as backing out, counts as no action.
            var action = navResult?.Action ?? PhotoAction.None;
            switch (action)
            {
                case PhotoAction.Delete:
                    DeletePhoto();
                    break;
                case PhotoAction.Edit:
                    SetNewPhoto(navResult.PhotoData);
                    break;
            }
        }

        #endregion
        
        private async Task AddPhoto(PhotoSource source)
        {
            // go and get the photo 
            // ensure we can perform the action we think we can 
            if (source == PhotoSource.Camera)
            {
                // Each source asks for its own permission and stops with a message when it is not
                // granted.
                var hasCameraAccess = await PermissionsHelper.CheckOrRequest(Permission.Camera);
           
                // send camera access required message
                if (hasCameraAccess != PermissionStatus.Granted)
                {
                    InvokeShowMessage(ErrorTitle, "Camera access permission is required to use this feature");
                    return;
                }
            }
            
            if (source == PhotoSource.Gallery)
            {
                var hasGalleryAccess = await PermissionsHelper.CheckOrRequest(Permission.Photos);
            
                // send gallery access required message 
                if (hasGalleryAccess != PermissionStatus.Granted)
                {
                    InvokeShowMessage(ErrorTitle, "Gallery access permission is required to use this feature");
                    return;
                }
            }

            var photoBytes = await SelectPhoto(source);
            // A null result means the user cancelled picking, and the current photo stays.
            if (photoBytes != null)
            {
                SetNewPhoto(photoBytes);
            }
        }
        
        /// <summary>
        /// Passes the image data to the media service to store it -- if the image wasn't edited in any way
        /// then the ExistingGear.ImageUrl is returned.
        /// 
        /// If the user edits the photo and it existed previously, that file is deleted and the new one is returned
        /// If the user edits the photo and it's new, the file is just added 
        /// </summary>
        protected string? SavePhoto()
        {
            if (!ImageHasChanged)
            {
                return ExistingGear?.ImageUrl;
            }
            else
            {
                // The old file is deleted whenever the image changed, even if the same photo ends
                // up stored again.
                if (!string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl))
                {
                    _mediaService.DeleteExistingPhoto(ExistingGear.ImageUrl);
                }

                // An empty string rather than null marks that the gear has no user photo, which
                // the image loader treats as a cleared image.
                if (ImageData == null || !ImageIsUserProvided) return string.Empty;
                return _mediaService.StorePhoto(ImageData);
            }
        }
        #endregion
        
        /// <summary>
        /// Ensures that any number sufficient notes filler text (or really anymount of whitespace) is treated as empty and returned
        /// as a null string. If the user hasn't interacted with the Notes field at all, we return their previously edited value.
        /// </summary>
        protected string? NotesToSave()
        {
            if (!UserHasEnteredNotes)
            {
                return ExistingGear?.Notes;
            }
            // Placeholder text saves as null; other notes are trimmed, for example "  Rig  " saves
            // as "Rig".
            return Notes?.Trim() == NotesPlaceholderText.Trim() ? null : Notes?.Trim();
        }
        
        /// <summary>
        /// Ensures that if we aren't modifying an existing userGear entity and we hit a close event,
        /// the user still gets a prompt to ensure they do not leave a form without saving data.
        /// </summary>
        protected Task<bool> ShouldClose()
        {
            if (!FormHasUnsavedData)
            {
                return Task.FromResult(true);
            }
            // The returned task completes only when the user answers the prompt.
            var tcs = new TaskCompletionSource<bool>();
            var promptAction = new PromptAction("Are you sure?", "Unsaved changes will be lost if you go back. Are you sure you want to cancel?",
                "No", "Yes, Go Back", answer => { tcs.TrySetResult(answer == "Yes, Go Back"); }, null);
            _promptInteraction.Raise(promptAction);
            return tcs.Task;
        }

        protected override async Task CloseAsync()
        {
            if (await ShouldClose())
            {
                // The list of new or edited gear is handed back to the caller as the navigation
                // result.
                await NavigationService.Close(this, _newOrEditedUserGear);
            }
        }
    }
}
