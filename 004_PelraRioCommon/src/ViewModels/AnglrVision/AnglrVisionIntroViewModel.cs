/*
 * Introduces the photo scan, checks photo and storage permissions, and starts the scan screen with
 * a start date. Initialize records whether both permissions are already granted. GetStartedCommand
 * asks for them if they are not, and closes when they are still missing. Otherwise it takes the
 * scan start date from the last stored trip date and offers a full rescan when such a date exists.
 * The chosen date goes to AnglrVisionViewModel inside AnglrVisionScanParams.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Device;
using Plugin.Permissions.Abstractions;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class AnglrVisionIntroViewModel : BaseAnglrVisionViewModel
    {
        public string Title => "BackTrak";
        public string HeaderText => "Turn your fishing photos into Anglr trips";
        public string InitialSlideContent => "BackTrak will auto-magically find fish photos" +
                                             " and build past trips for you with your weather conditions, locations, and" +
                                             " date/time from each photo!" +
                                             "\n\nAny photos scanned that do not have location or time data will be skipped for BackTrak";
        
        public string DetailsSlideContent => "Don’t worry, these trips and photos (just like everything else you do in Anglr) will be private by default." +
                                             "\n\nAs our magic fishbots use their artificial intelligence to scour your albums, no humans will see any of your photos nor will they ever leave your device." +
                                             "\n\nYou’ll be given the chance to manually approve all photos after " +
                                             " BackTrak discovers them before they are uploaded to your Logbook." +
                                             "\n\nYou have absolute privacy and control." ;

        public override async Task Initialize()
        {
            var photoAccessGranted = await PermissionsHelper.PermissionIsGranted(Permission.Photos);
                        
            // Storage is checked only when photo access is granted, so a denied photo permission
            // leaves the flag false without a storage check.
            if(photoAccessGranted)
                photoAccessGranted = await PermissionsHelper.PermissionIsGranted(Permission.Storage);
            
            PhotoAccessGranted = photoAccessGranted;

            await base.Initialize();
        }
        
        private bool _photoAccessGranted;
        
        public bool PhotoAccessGranted
        {
            get => _photoAccessGranted;
            set => SetProperty(ref _photoAccessGranted, value);
        }

        private async Task RequestPhotoAccess()
        {
            var photoAccessStatus = await PermissionsHelper.CheckOrRequest(Permission.Photos);
            // Storage is requested without opening app settings after an earlier denial, and both
            // permissions must end up Granted.
            var storageAccessStatus = await PermissionsHelper.CheckOrRequest(Permission.Storage, openAppSettingsIfPreviouslyDenied: false);

            PhotoAccessGranted = photoAccessStatus == PermissionStatus.Granted && storageAccessStatus == PermissionStatus.Granted;
        }

        public IMvxAsyncCommand GetStartedCommand => new MvxAsyncCommand(async () =>
        {
            if (!PhotoAccessGranted)
            {
                await RequestPhotoAccess();
                
                // If access is still missing after the request, the user leaves this screen
                // instead of reaching the scan.
                if (!PhotoAccessGranted)
                {
                    await CloseAsync();
                    return;
                }
            }

            var scanSinceDate = GetLastVisionTripDate();
            
            // DateTimeOffset.MinValue means no earlier date is stored, so there is nothing new to
            // choose between and the prompt is skipped.
            if (scanSinceDate != DateTimeOffset.MinValue)
            {
                var choice = await ShowPrompt("Scan all photos?", "Would you like to scan your entire photo library, or only new photos?", "New Photos", "All Photos");

                // Only the exact "All Photos" answer widens the scan to the whole library, and any
                // other answer keeps the stored date.
                if (choice == "All Photos")
                {
                    scanSinceDate = DateTimeOffset.MinValue;
                }
            }

            await ShowViewModelAsync<AnglrVisionViewModel, AnglrVisionScanParams>(
                new AnglrVisionScanParams{ ScanSinceDate = scanSinceDate });
        });
    }
}
