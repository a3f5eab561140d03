/*
 * Runs the photo-scan screen. Prepare receives the scan-since date, and Initialize loads the
 * user's existing catch waypoints. Each detected photo then arrives through ImageDetectedCommand,
 * which drops photos that match an existing catch and rotates the angling fact shown every 12
 * photos. ProcessingCompleteCommand copies each kept photo into temp storage, wraps them as vision
 * catches and navigates to the detected-trips screen. When nothing usable remains, it alerts the
 * user and closes the modal host instead. The heartbeat service is stopped while this view is
 * visible and restarted when it disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.Sync;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Waypoint = PelraRio.Domain.Waypoint;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class AnglrVisionViewModel : BaseAnglrVisionViewModel, IMvxViewModel<AnglrVisionScanParams>
    {
        private int _currentFactIndex;
        /// <summary>
        /// MinValue stands for "no earlier scan"; the LastScanDate setter turns it into the
        /// from-the-beginning message.
        /// </summary>
        private DateTimeOffset _lastScanDate = DateTimeOffset.MinValue;
        private readonly MediaService _mediaService;
        private readonly HeartbeatService _heartbeatService;
        private readonly WaypointDataService _waypointDataService;

        private string _lastScanString;
        private string _currentAnglingFact;
        private MvxObservableCollection<FishPhotoItemViewModel> _fishPhotos = new MvxObservableCollection<FishPhotoItemViewModel>();
        /// <summary>
        /// Starts empty, so if the catch lookup in Initialize fails, no photo counts as a
        /// duplicate.
        /// </summary>
        private IEnumerable<Waypoint> ExistingCatches = Enumerable.Empty<Waypoint>();
        
        public AnglrVisionViewModel(MediaService mediaService, HeartbeatService heartbeatService, WaypointDataService waypointDataService)
        {
            _mediaService = mediaService ?? throw new ArgumentNullException("MediaService");
            _heartbeatService = heartbeatService ?? throw new ArgumentNullException("heartbeatService");
            _waypointDataService = waypointDataService ?? throw new ArgumentNullException("waypointDataService");
        }

        public override Task Initialize()
        {
            // _currentFactIndex is still 0 here, so the first fact is shown before any photo
            // arrives.
            CurrentAnglingFact = _allAnglingFacts[_currentFactIndex];

            var lastCatchFindResult = _waypointDataService.GetWaypointsByType(WaypointType.Catch);
            if (lastCatchFindResult.Success)
                ExistingCatches = lastCatchFindResult.Payload;
            
            return base.Initialize();
        }

        public DateTimeOffset LastScanDate
        {
            get => _lastScanDate;
            // Only Prepare sets this. Each set also rewrites LastScanString, so the date and its
            // display text stay in step.
            private set
            {
                _lastScanDate = value;
                LastScanString = _lastScanDate == DateTimeOffset.MinValue
                    ? "Scanning photos from the beginning of time"
                    : $"Scanning photos starting from {_lastScanDate:MMMM d, yyyy}";
            }
        }
        
        public string LastScanString
        {
            get => _lastScanString;
            set => SetProperty(ref _lastScanString, value);
        }
        
        public MvxObservableCollection<FishPhotoItemViewModel> FishPhotos
        {
            get => _fishPhotos;
            set => SetProperty(ref _fishPhotos, value);
        }
        
        public string CurrentAnglingFact
        {
            get => _currentAnglingFact;
            set => SetProperty(ref _currentAnglingFact, value);
        }

        /// <summary>
        /// The embedded newlines are display line breaks for the fact text.
        /// </summary>
        private readonly string[] _allAnglingFacts =
        {
            "Scientific research has indicated that, while bass can\n" +
            "see colors, they can discern red better than any other color on the spectrum.",
            
            "You can get access to over 10 map layers within\n" +
            "FishMode to dial your game in.",
            
            "Largemouth bass can eat prey that is up to 25 to 35\n" +
            "percent of their body length.",
            
            "The average lifespan of largemouth bass is ten to\n" +
            "sixteen years depending on the habitat and environment.",
            
            "The oldest known largemouth was 23\n" +
            "years old and lived in New York.",
            
            "Largemouth bass have a sixth sense called\n" +
            "a lateral line that picks up the vibrations of other fish.",
            
            "Largemouth Bass is the official state fish\n" +
            "of Alabama, Georgia, Mississippi, Florida, and Tennessee.",
            
            "Bass need to consume 10 pounds of forage\n" +
            "to gain 1 pound of body weight,\n" +
            "so if a bass eats 1,000 1-inch bluegill,\n" +
            "it will only grow 1 pound.",
            
            "Largemouth bass swim at 2 1/2 times their body\n" +
            "length per second. That means a 15-inch\n" +
            "bass can out-swim any lure you throw!"
        };
        
        public IMvxCommand<FishPhotoItemViewModel> ImageDetectedCommand
        {
            // Each read of the property builds a new command object.
            get => new MvxCommand<FishPhotoItemViewModel>(item =>
            {
                if (AlreadyExists(item)) return;
                RunOnUIThread(() => FishPhotos.Add(item));

                // The fact advances on the 12th, 24th, 36th photo and so on. With nine facts,
                // index 8 wraps to 0, so after 108 photos the first fact shows again.
                if (FishPhotos.Count % 12 == 0)
                {
                    _currentFactIndex = _currentFactIndex == _allAnglingFacts.Length - 1 ? 0 : _currentFactIndex + 1;
                    CurrentAnglingFact = _allAnglingFacts[_currentFactIndex];
                }
            });
        }

        public IMvxAsyncCommand ProcessingCompleteCommand
        {
            // The null is the canExecute argument and false disallows concurrent execution, so a
            // second run of this command instance can't overlap one in progress.
            get => new MvxAsyncCommand(async () =>
            {
                if (!FishPhotos.Any())
                {
                    await AlertNoPhotosFound();
                    return;
                }
                
                LoggingService.LogEvent("BackTrack Processing Complete", null, new Dictionary<string, string>
                {
                    {"TotalMemory", GC.GetTotalMemory(false).ToString()},
                    {"DetectedPhotosCount", FishPhotos.Count().ToString()}
                });
                
                // ToList starts every photo's task at once, so all streams are read concurrently
                // and each photo is fully buffered in memory as a byte array.
                var visionCatchTasks = FishPhotos.Select(async p =>
                {
                    string photoPath = null;
                    // A default token is passed, so reading the photo can't be cancelled from
                    // here.
                    using (var stream = await p.StreamFunc(default(CancellationToken)))
                    {
                        using (var memoryStream = new System.IO.MemoryStream())
                        {
                            await stream.CopyToAsync(memoryStream);
                            var photoAsBytes = memoryStream.ToArray();
                            
                            try
                            {
                                // A failed store is logged and the photo is left out of the
                                // catches.
                                photoPath = _mediaService.StoreTempPhoto(photoAsBytes);
                            }
                            catch (Exception e)
                            {
                                LoggingService.LogException(e, "Failed to store temp photo in BackTrack");
                                // Only a failure in StoreTempPhoto is caught. An exception from
                                // StreamFunc or CopyToAsync propagates through Task.WhenAll and
                                // ends the whole command.
                                return null;
                            }
                        }
                    }
                    
                    // photoPath from StoreTempPhoto is joined to FileManager.GetTempDataPath() to
                    // form the full image path.
                    return new ZaldevanVisionCatch(
                        p.CreationDate,
                        p.ImageLocation,
                        System.IO.Path.Combine(FileManager.GetTempDataPath(), photoPath)
                    );
                }).ToList();

                // Drops the null results of failed stores; if every photo failed, the user gets
                // the same no-photos alert as an empty scan.
                var visionCatches = (await Task.WhenAll(visionCatchTasks)).Where(c => c != null);
                if (!visionCatches.Any())
                {
                    await AlertNoPhotosFound();
                    return;
                }
                
                LoggingService.LogEvent("BackTrack Created AnglrVisionCatches", null, new Dictionary<string, string>
                {
                    {"TotalMemory", GC.GetTotalMemory(false).ToString()},
                    {"DetectedPhotosCount", FishPhotos.Count.ToString()}
                });

                await ShowViewModelAsync<AnglrVisionDetectedTripsViewModel, ZaldevanVisionDetectedTripsBundle>(
                    new ZaldevanVisionDetectedTripsBundle(visionCatches)
                );
            }, null, false);
        }


        /// <summary>
        /// A photo matches a saved catch when the minute and second of the timestamps agree and the
        /// coordinates agree after rounding to four decimals. Hour and date play no part. For
        /// example, latitudes 41.87654 and 41.87649 both round to 41.8765.
        /// </summary>
        private bool AlreadyExists(FishPhotoItemViewModel fishPhoto)
        {
            var minutes = fishPhoto.CreationDate.Minute;
            var seconds = fishPhoto.CreationDate.Second;

            // The photo's double coordinates are rounded first and then cast to decimal, so they
            // compare against the waypoint's decimal fields rounded the same way.
            var latitude = (decimal)Math.Round(fishPhoto.ImageLocation.Latitude, 4);
            var longitude = (decimal)Math.Round(fishPhoto.ImageLocation.Longitude, 4);

            return ExistingCatches.Any(w =>
                w.Timestamp.Minute == minutes &&
                w.Timestamp.Second == seconds &&
                Math.Round(w.Latitude, 4) == latitude &&
                Math.Round(w.Longitude, 4) == longitude);
        }


        /// <summary>
        /// Logs the event, waits for the user to acknowledge the message, then closes the screen;
        /// it is used both when nothing was detected and when every store failed.
        /// </summary>
        private async Task AlertNoPhotosFound()
        {
            LoggingService.LogEvent("BackTrack No Photos Found");
            
            await ShowAcknowledgement(
                "Hmm...",
                $"We couldn't find any catch photos starting from {LastScanDate:MMMM d, yyyy}. " +
                "It may be that photos were missing location or time data, or have been previously added to your Logbook.");

            await CloseAsync();
        }

        protected override Task CloseAsync()
        {
            // Closes through a presentation hint that targets the modal host rather than closing
            // only this view model.
            return NavigationService.ChangePresentation(new Models.Navigation.PresentationHints.CloseModalHostHint(this));
        }
        
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            _heartbeatService.StopService();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _heartbeatService.StartService();
        }

        
        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the scan date and its text are set before
        /// the screen loads.
        /// </summary>
        public void Prepare(AnglrVisionScanParams parameter)
        {
            LastScanDate = parameter.ScanSinceDate;
        }
    }
}
