/*
 * Base for trip detail screens that host a map. Initialize runs the subclass's LoadMapContents and
 * then initializes the map once at TripLocation, on a background task tied to the view's lifetime.
 * Map state is kept in MapInit, MapFailedToLoad and MapLoadedEvent. ViewAppeared reports a failure
 * as a toast or reapplies the shared default style. An options sheet offers rename and delete
 * through overridable hooks.
 */
using System;
using Plugin.Connectivity;
using System.Threading.Tasks;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Services.Mapping;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;

namespace PelraRio.Common.ViewModels.Trips
{
    public abstract class BaseTripDetailsViewModel : ViewModelBase
    {
        #region ContentBinding

        private MapInit _mapInit;

        private string _tripName;
        private string _locationName;

        /// <summary>
        /// Static, so a single style value is shared by all instances; it is applied on load and on
        /// each appearance.
        /// </summary>
        protected static BaseMap _defaultMapStyle;

        #endregion

        #region FieldVariables

        /// <summary>
        /// Raised to ask the view for text input when renaming the trip.
        /// </summary>
        protected readonly MvxInteraction<TextInputAction> _requestNewTripNameInteraction = new MvxInteraction<TextInputAction>();

        /// <summary>
        /// Set when offline or when map initialization throws; ViewAppeared reads it.
        /// </summary>
        protected bool MapFailedToLoad;

        #endregion

        protected abstract MvxCoordinates TripLocation { get; }

        public IMvxInteraction<TextInputAction> RequestNewTripNameInteraction => _requestNewTripNameInteraction;

        public IMvxCommand OptionsCommand => new MvxCommand(PresentEditOptions);

        /// <summary>
        /// Set once the map has initialized; it stays unset when loading is skipped or fails.
        /// </summary>
        public AsyncManualResetEvent MapLoadedEvent = new AsyncManualResetEvent();

        /// <summary>
        /// Fixed to Google and pushed into MapService by the constructor.
        /// </summary>
        public MapSdk EnabledSdk => MapSdk.Google;

        public IMapService MapService { get; protected set; }

        public MapInit MapInit
        {
            get => _mapInit;
            set => SetProperty(ref _mapInit, value);
        }

        public string TripName
        {
            get => _tripName;
            set => SetProperty(ref _tripName, value);
        }

        public string LocationName
        {
            get => _locationName;
            set => SetProperty(ref _locationName, value);
        }

        /// <summary>
        /// Serializes LoadMap so that concurrent calls cannot initialize the map twice.
        /// </summary>
        private AsyncLock _loadMapLock = new AsyncLock();

        public BaseTripDetailsViewModel(IMapService mapService)
        {
            // Throws ArgumentNullException for a null map service.
            MapService = mapService ?? throw new ArgumentNullException(nameof(mapService));
            MapService.EnabledSdk = EnabledSdk;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Contents load before the map. The token cancels the run if the view is destroyed
            // first.
            await Task.Run(async () =>
            {
                await LoadMapContents();
                await LoadMap();
            }, ViewDestroyedCancellationTokenSource.Token);
        }

        private async Task LoadMap()
        {
            // With no connection the map is not attempted and MapLoadedEvent stays unset.
            if (!CrossConnectivity.Current.IsConnected)
            {
                MapFailedToLoad = true;
                return;
            }

            using (await _loadMapLock.LockAsync())
            {
                // A non-null MapInit means an earlier call succeeded, so later calls do nothing.
                if (MapInit == null)
                {
                    try
                    {
                        MapInit = await MapService.InitializeMap(TripLocation.Latitude, TripLocation.Longitude);
                        MapFailedToLoad = false;
                        // Signalled before the style is applied, so waiters can see the map before
                        // styling finishes.
                        MapLoadedEvent.Set();
                        await MapService.SetMapStyle(_defaultMapStyle);
                    }
                    catch (Exception e)
                    {
                        MapFailedToLoad = true;
                        LoggingService.LogException(e, "error initializing Map");
                    }
                }
            }
        }

        #region Edit Options

        /// <summary>
        /// Shows the trip name as the title, with rename always and delete only when CanDeleteTrip
        /// is true.
        /// </summary>
        protected virtual void PresentEditOptions()
        {
            var renameItem = new ActionSheetItem("Edit Trip Name", false, ChangeTripName);
            var deleteItem = new ActionSheetItem("Delete this Trip", true, PromptTripDelete);
            var action =
                CanDeleteTrip
                    ? new ActionSheetAction(TripName, string.Empty, null, renameItem, deleteItem)
                    : new ActionSheetAction(TripName, string.Empty, null, renameItem);
            _actionSheetInteraction.Raise(action);
        }

        protected virtual bool CanDeleteTrip => true;

        #endregion

        #region ViewLifecycle

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (MapFailedToLoad)
            {
                InvokeToast("Could not load map");
            }
            else
            {
                // Fire-and-forget; the returned task is not awaited.
                MapService.SetMapStyle(_defaultMapStyle).Ignore();
            }
        }

        #endregion

        protected virtual Task LoadMapContents()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns whether the new name was accepted. The base returns false, so TripName stays
        /// unchanged unless a subclass overrides this.
        /// </summary>
        protected virtual bool TripNameChanged(string newName)
        {
            return false;
        }

        protected virtual void DeleteTrip()
        {
        }

        protected void ChangeTripName()
        {
            var dataReader = new TextInputAction("Edit Trip Name", "Enter your new trip name.", TripName,
                TextInputType.Text)
            {
                Callback = text =>
                {
                    if (TripNameChanged(text))
                    {
                        TripName = text;
                    }
                }
            };
            _requestNewTripNameInteraction.Raise(dataReader);
        }

        protected void PromptTripDelete()
        {
            var promptAction = new PromptAction("Are you sure?", "Do you want to delete this Trip?", "Keep Trip",
                "Delete", answer =>
                {
                    // Only the exact Delete label triggers deletion; Keep Trip or any other answer
                    // does nothing.
                    if (answer == "Delete")
                    {
                        DeleteTrip();
                    }
                });
            _promptInteraction.Raise(promptAction);
        }
    }
}
