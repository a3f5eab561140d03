/*
 * Shows a trip on a full-screen map and can replay it over time. Prepare copies the trip, path
 * points and waypoints from the navigation bundle, and ViewAppeared sets the map style, may show
 * the add-waypoint prompt, and may start a replay. A thread-pool Timer calls PlaybackTimerTick,
 * which draws a batch of path points, moves the camera, then draws the waypoints whose timestamps
 * fall in that batch's time window and adds a photo row for each one with a photo. StopReplay
 * bumps a generation counter so any frame still running gives up, then redraws the whole trip.
 * Opening a replay photo pauses the timer, and NavigationService.DidClose resumes it.
 */
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Trips
{
    public class FullScreenTripMapViewModel : BaseEditTripViewModel, IMvxViewModel<FullScreenTripMapBundle, FullScreenTripMapResult>
    {
        /// <summary>
        /// Set by the caller; if it is still pending when the view finishes, ViewDestroy cancels
        /// it.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        public IMvxInteraction WillReturnToTripDetailsInteraction => _willReturnToTripDetailsInteraction;
        /// <summary>
        /// Raised with the photo row count after each photo row is added during replay.
        /// </summary>
        public IMvxInteraction<uint> PhotoAddedInteraction => _photoAddedInteraction;
        /// <summary>
        /// Raised for every path point drawn, so during a frame the camera ends on that frame's
        /// last point.
        /// </summary>
        public IMvxInteraction<MvxCoordinates> MoveCameraInteraction => _moveCameraInteraction;

        private readonly MvxInteraction _willReturnToTripDetailsInteraction = new MvxInteraction();
        private readonly MvxInteraction<uint> _photoAddedInteraction = new MvxInteraction<uint>();
        private readonly MvxInteraction<MvxCoordinates> _moveCameraInteraction = new MvxInteraction<MvxCoordinates>();

        private Trip _trip;
        protected override Trip Trip => _trip;
        private bool _autoStartReplay = false;
        protected override bool AllowInteraction => !IsReplaying; // Do not let the user interact with the trip while it is playing

        private int _replayRateMilliseconds = 300; // Amount of time to draw and update the map during each timer tick during playback
        private int _replayDurationMilliseconds => 45000; // Target duration for playback. Number of path points drawn during each timer tick will change depending on how long the trip was
        /// <summary>
        /// Spreads the trip over about 45000 / 300 = 150 ticks (integer division). For 1000 points
        /// this is ceil(1000 / 150) = 7 points a tick, about 143 ticks or 43 s. With no points it
        /// is 0, so the first tick finds nothing to draw and stops the replay.
        /// </summary>
        private int _pathPointsPerFrame => (int)Math.Ceiling((double)TripPathPoints.Length / (_replayDurationMilliseconds / _replayRateMilliseconds));
        /// <summary>
        /// Count of path points already drawn, used as the Skip offset for the next frame;
        /// StopReplay resets it to 0.
        /// </summary>
        private int _currentPathPointDrawCount = 0;
        /// <summary>
        /// Created without a due time, so it stays idle until StartReplay or ResumeReplay calls
        /// Change.
        /// </summary>
        private readonly Timer _playbackTimer;

        /// <summary>
        /// Exclusive lower bound of the waypoint time window; it advances only when a frame
        /// finishes.
        /// </summary>
        private DateTimeOffset _lastPathPointTimestamp = DateTimeOffset.MinValue;
        /// <summary>
        /// Last point drawn, which becomes the first point of the next segment so the drawn line
        /// has no gaps.
        /// </summary>
        private PathPoint _lastPathpoint = null;

        private string _replayButtonText = "play";

        private MvxObservableCollection<TripPhotoItemViewModel> _photoViewModels = new MvxObservableCollection<TripPhotoItemViewModel>();

        /// <summary>
        /// Set while a frame is drawing, and by PauseReplay, so timer ticks that arrive in the
        /// meantime return at once.
        /// </summary>
        private bool _isPlayingFrame;
        /// <summary>
        /// Incremented by StopReplay; a frame compares it with the value it captured to learn that
        /// it was cancelled while awaiting.
        /// </summary>
        private int _replayGeneration;
        private bool _mapFailedToLoad;
        private bool _showAddWaypointPrompt;
        private bool _addWaypointPromptShown;

        private readonly MediaService _mediaService;
        private readonly ICatchDataService _catchDataService;
        private readonly ISpeciesDataService _speciesDataService;
        private readonly CurrentGearService _currentGearService;

        public FullScreenTripMapViewModel(
            IMapService mapService,
            CurrentGearService currentGearService,
            MediaService mediaService,
            ICatchDataService catchDataService,
            WaypointDataService waypointDataService,
            ISpeciesDataService speciesDataService)
             : base(
                mapService,
                currentGearService,
                catchDataService,
                waypointDataService)
        {
            NavigationService.DidClose += NavigationServiceAfterCloseHandler;
            _catchDataService = catchDataService;
            _speciesDataService = speciesDataService;
            _currentGearService = currentGearService;
            _mediaService = mediaService ?? throw new ArgumentNullException(nameof(MediaService));

            _playbackTimer = new Timer(PlaybackTimerTick);
        }

        private System.Collections.Generic.Dictionary<string, string> GetReplayEventProperties()
        {
            // Reports 1.0 for a trip without path points, which avoids dividing by zero; 45 of 300
            // points gives 0.15.
            double percentPathPointsDrawn = 1.0d;
            if (TripPathPoints.Length != 0)
            {
                percentPathPointsDrawn = Math.Round((double)_currentPathPointDrawCount / TripPathPoints.Length, 2);
            }

            var replayEventProperties = new System.Collections.Generic.Dictionary<string, string>
            {
                { "Percent of path points drawn", percentPathPointsDrawn.ToString() }
            };

            return replayEventProperties;
        }

        /// <summary>
        /// Subscribed in the constructor and removed when the view finishes. Only the closing of a
        /// TripReplayPhotoViewModel resumes the timer, after 200 ms.
        /// </summary>
        private void NavigationServiceAfterCloseHandler(object sender, IMvxNavigateEventArgs e)
        {
            // Resume the replay after closing the photo
            if (e.ViewModel is TripReplayPhotoViewModel mediaViewer)
            {
                ResumeReplay(200);
            }
        }

        /// <summary>
        /// Runs before the view appears and fills the state the base class draws from.
        /// </summary>
        public void Prepare(FullScreenTripMapBundle bundle)
        {
            MapService = bundle.MapService;
            MapInit = bundle.MapInit;
            _trip = bundle.Trip;
            Waypoints = new MvxObservableCollection<IWaypointForDrawing>(bundle.Waypoints);
            TripPathPoints = bundle.TripPathPoints.SafeToArray();
            _autoStartReplay = bundle.AutoStartReplay;
            _mapFailedToLoad = bundle.MapFailedToLoad;
            _showAddWaypointPrompt = bundle.ShowAddWaypointPrompt;
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            await MapService.SetMapStyle(_defaultMapStyle);

            // _addWaypointPromptShown limits the prompt to once per view model, even if the view
            // appears again.
            if (_showAddWaypointPrompt && !_addWaypointPromptShown)
            {
                _addWaypointPromptShown = true;

                var settingResult = LocalDataService.GetSetting(SettingsKeys.DontShowAddWaypointInstructions);
                // A failed settings read counts as unset, so the prompt shows unless "true" was
                // saved.
                if (settingResult.Failure || settingResult.Payload != "true")
                {
                    var okText = "OK";
                    var dontShowAgainText = "Don't Show Again";
                    var choice = await ShowPrompt(string.Empty,
                        $"Press and hold on the map to add your waypoint.",
                        okText,
                        dontShowAgainText);

                    if (choice == dontShowAgainText)
                    {
                        LocalDataService.SaveSetting(SettingsKeys.DontShowAddWaypointInstructions, "true");
                    }
                }
            }

            // A failed map shows a toast and skips auto replay; _autoStartReplay stays set in that
            // case.
            if (MapFailedToLoad)
            {
                InvokeToast("Could not load map", null, "FontAwesome5BrandsRegular", "#f7b73a");
            }
            else if (_autoStartReplay)
            {
                // Cleared first so a later appearance, such as returning from a photo, does not
                // start the replay again.
                _autoStartReplay = false;
                await StartReplay(500);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only a finishing view cancels the pending close task; a task that has already
            // completed or faulted is left alone.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            if (viewFinishing)
            {
                // The handler stays attached when the view is not finishing, so resume after a
                // photo still works.
                NavigationService.DidClose -= NavigationServiceAfterCloseHandler;
            }

            base.ViewDestroy(viewFinishing);
        }

        protected override async Task CloseAsync()
        {
            // Raised before the replay stops and navigation closes, so the view can react first.
            _willReturnToTripDetailsInteraction.Raise();

            if (IsReplaying)
            {
                // Logged before StopReplay, which clears IsReplaying and resets the draw count
                // that the event reports.
                LoggingService.LogEvent("Trip Replay Stop - navigate back",
                    properties: GetReplayEventProperties());
            }

            await StopReplay();
            await NavigationService.Close(this, new FullScreenTripMapResult());
        }

        protected override async Task<Waypoint> DropWaypointAtCoordinates(MvxCoordinates coordinates)
        {
            // In add-waypoint mode, the details of the newly dropped waypoint open right after the
            // base drops it; a waypoint without an Id is only returned.
            var dropWaypoint = await base.DropWaypointAtCoordinates(coordinates);

            if (_showAddWaypointPrompt && dropWaypoint?.Id != null)
            {
                var waypointDetailsBundle = new WaypointDetailsCommandParameter(dropWaypoint.Id.Value,
                    dropWaypoint.WaypointType,
                    new MvxGeoLocation
                    {
                        Coordinates = new MvxCoordinates
                        {
                            Latitude = (double)dropWaypoint.Latitude,
                            Longitude = (double)dropWaypoint.Longitude
                        }
                    });

                //NOTE: sleep is needed for the map marker to show before the waypoint details modal comes
                await Task.Delay(200);
                
                await ShowWaypointDetails(waypointDetailsBundle);
            }

            return dropWaypoint;
        }

        // Millisecond delay parameter is required to ensure dialog will not show before xamarin has re-initialized the webview after the bounds change (happends when returning from the full screen map)
        private Task StartReplay(int millisecondDelay = 0)
        {
            // Starting while already replaying does nothing and returns false.
            if (IsReplaying)
            {
                return Task.FromResult(false);
            }

            IsReplaying = true;
            _lastPathPointTimestamp = DateTimeOffset.MinValue; // Ensures that the first waypoint gets shown properly

            MapService.SetUserLocationEnabled(true);
            MapService.ClearTripPath();
            MapService.ClearTripWaypoints();
            // The first tick comes after millisecondDelay and then one every 300 ms; the callbacks
            // run on thread-pool threads.
            _playbackTimer.Change(TimeSpan.FromMilliseconds(millisecondDelay), TimeSpan.FromMilliseconds(_replayRateMilliseconds));

            return Task.FromResult(true);
        }

        private void PauseReplay()
        {
            // using isPlayingFrame member, this is safe from being asynchrounously accessed, but it it turns out this is not the case we can put a lock here instead
            _isPlayingFrame = true;
            // The flag is set as well, so a tick that is already queued returns without drawing.
            _playbackTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void ResumeReplay(int millisecondDelay = 0)
        {
            // using isPlayingFrame member, this is safe from being asynchrounously accessed, but it it turns out this is not the case we can put a lock here instead
            _isPlayingFrame = false;
            // Clears the pause flag; if a frame was still running, it will also see the flag
            // cleared.
            _playbackTimer.Change(TimeSpan.FromMilliseconds(millisecondDelay), TimeSpan.FromMilliseconds(_replayRateMilliseconds));
        }

        private async Task StopReplay()
        {
            if (!IsReplaying)
            {
                return;
            }

            // Any frame awaiting a waypoint draw, a UI update or a photo delay sees the new
            // generation and exits.
            _replayGeneration++;
            MapService.SetUserLocationEnabled(false);
            MapService.ClearTripPath();
            MapService.ClearTripWaypoints();
            PhotoViewModels.Clear();
            _currentPathPointDrawCount = 0;
            _lastPathpoint = null; // Need to do this or else the replay will fail because the first waypoint to be shown will not be the first item in the path
            _playbackTimer.Change(Timeout.Infinite, Timeout.Infinite);

            // After the stop, the map shows the complete path and all waypoints again instead of
            // the partial replay.
            DrawTripPathPoints();
            await DrawAllTripWaypoints();

            // Cleared last, after the redraw, so StartReplay cannot begin again while the full
            // trip is being drawn.
            IsReplaying = false;
            _isPlayingFrame = false;
        }

        private async void PlaybackTimerTick(object state)
        {
            // Skips this tick while the previous frame is still running (waypoint draws and photo
            // delays can take longer than 300 ms) or while paused.
            if (_isPlayingFrame)
            {
                return;
            }

            _isPlayingFrame = true;
            // Captured so that awaits later in this frame can tell whether StopReplay ran in the
            // meantime.
            var frameGeneration = _replayGeneration;

            var pathPointsToDraw = TripPathPoints
                .Skip(_currentPathPointDrawCount)
                .Take(_pathPointsPerFrame)
                .ToList();

            // When every point has been drawn, the replay logs and stops on the UI thread;
            // _isPlayingFrame stays true until StopReplay clears it.
            if (!pathPointsToDraw.Any())
            {
                LoggingService.LogEvent("Trip Replay Stop - played through",
                    properties: GetReplayEventProperties());
                await RunOnUIThread(() => StopReplay());
                return;
            }

            _currentPathPointDrawCount += pathPointsToDraw.Count;

            // Every frame after the first starts its segment at the previous frame's last point.
            var currentPathSegment = new PathSegment
            {
                LinePoints = _lastPathpoint != null ?
                    new List<PathPoint> { _lastPathpoint } :
                    new List<PathPoint> { }
            };

            // Max is the time of the last point to be drawn in this frame
            var timeWindowEnd = pathPointsToDraw.Max(p => p.Timestamp);
            // Both the camera and the user-location marker step through each point, so the marker
            // acts as the replay cursor.
            for (int i = 0; i < pathPointsToDraw.Count(); i++)
            {
                var pathPoint = pathPointsToDraw[i];
                currentPathSegment.LinePoints.Add(pathPoint);
                _lastPathpoint = pathPoint;

                var lastLocation = new MvxCoordinates
                {
                    Latitude = (double)_lastPathpoint.Latitude,
                    Longitude = (double)_lastPathpoint.Longitude
                };

                _moveCameraInteraction.Raise(lastLocation);
                MapService.SetUserLocation(lastLocation);
            }

            MapService.AddToTripPath(currentPathSegment, 6d);

            // Only draw waypoints for time available in path points drawn for this frame
            var waypointsToDraw = Waypoints.Where(w => w.Timestamp <= timeWindowEnd && w.Timestamp > _lastPathPointTimestamp);

            foreach (var waypoint in waypointsToDraw)
            {
                await MapService.DrawTripWaypoint(waypoint);
                // If the replay was stopped during the draw, the frame exits without advancing the
                // window.
                if (frameGeneration != _replayGeneration)
                {
                    return;
                }

                // When a photo item is drawn, a row is added to a list view to show the thumbnail image
                if (!string.IsNullOrWhiteSpace(waypoint.PhotoFileName)
                    && _mediaService.UserPhotoExists(waypoint.PhotoFileName))
                {
                    // Need to invoke on main method because updating ui element
                    await RunOnUIThread(() =>
                    {
                        // Checked again on the UI thread, because StopReplay may have cleared
                        // PhotoViewModels after the frame was queued.
                        if (frameGeneration != _replayGeneration)
                        {
                            return;
                        }
                        PhotoViewModels.Add(new TripPhotoItemViewModel(
                            waypoint.Id.Value,
                            System.IO.Path.Combine(FileManager.GetUserDataPath(), waypoint.PhotoFileName),
                            waypoint.GetImageName(),
                            string.Empty));
                        _photoAddedInteraction.Raise((uint)PhotoViewModels.Count);
                    });

                    // Holds the frame for one second after each photo row; this also delays the
                    // following ticks, which return early while the flag is set.
                    await Task.Delay(1000);
                    if (frameGeneration != _replayGeneration)
                    {
                        return;
                    }
                }
            }

            // Reached only when the frame was not cancelled; the next frame's waypoint window
            // starts here.
            _lastPathPointTimestamp = timeWindowEnd; // Update for next iteration in timer 
            _isPlayingFrame = false;
        }

        /// <summary>
        /// The setter also refreshes ReplayButtonText so the button follows the replay state.
        /// </summary>
        public bool IsReplaying { get => _isReplaying; set { SetProperty(ref _isReplaying, value); UpdateReplayButtonText(); } }
        private bool _isReplaying;

        /// <summary>
        /// The text is "step-forward" while replaying and "play" otherwise.
        /// </summary>
        private void UpdateReplayButtonText() => ReplayButtonText = IsReplaying ? "step-forward" : "play";
        public string ReplayButtonText { get => _replayButtonText; set => SetProperty(ref _replayButtonText, value); }

        public MvxObservableCollection<TripPhotoItemViewModel> PhotoViewModels { get => _photoViewModels; set => SetProperty(ref _photoViewModels, value); }
        /// <summary>
        /// Each read builds a new command. It starts the replay when idle and stops it when
        /// running, logging whichever happens.
        /// </summary>
        public IMvxAsyncCommand ToggleReplayCommand => new MvxAsyncCommand(() =>
        {
            if (!IsReplaying)
            {
                LoggingService.LogEvent("Trip Replay Start - from full screen map");
            }
            else
            {
                LoggingService.LogEvent("Trip Replay Stop - from skip button",
                    properties: GetReplayEventProperties());
            }

            return IsReplaying ? StopReplay() : StartReplay();
        });
        /// <summary>
        /// Pauses the timer before showing the photo; NavigationServiceAfterCloseHandler resumes it
        /// when that view closes.
        /// </summary>
        public IMvxAsyncCommand<TripPhotoItemViewModel> PhotoSelectedCommand => new MvxAsyncCommand<TripPhotoItemViewModel>(async (photo) =>
        {
            PauseReplay();

            await ShowViewModelAsync<TripReplayPhotoViewModel, string>(photo.ImagePath);
        });
        /// <summary>
        /// The settings key is the prefix followed by the constant's name.
        /// </summary>
        private struct SettingsKeys
        {
            private const string Prefix = "FullScreenTripMap.";
            /// <summary>
            /// Indicates whether or not to show user the 
            /// instructions about adding waypoints to the trip map
            /// by pressing and holding
            /// </summary>
            public const string DontShowAddWaypointInstructions = Prefix + nameof(DontShowAddWaypointInstructions);
        }
    }
}
