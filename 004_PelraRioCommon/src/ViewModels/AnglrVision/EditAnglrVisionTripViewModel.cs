/*
 * Edits one vision trip handed in through EditZaldevanVisionTripBundle. The user can rename it and
 * remove catches. Removing a catch goes through an action sheet and then a confirmation prompt,
 * after which the map waypoints are redrawn. Closing normally returns the trip with a false flag,
 * and DeleteTrip returns it with true. If the view is destroyed while CloseCompletionSource is
 * still pending, that source is cancelled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.ViewModels.Trips;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using Waypoint = PelraRio.Domain.Waypoint;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class EditAnglrVisionTripViewModel : BaseTripDetailsViewModel, IMvxViewModel<EditZaldevanVisionTripBundle, EditZaldevanVisionTripNavigationResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        public string Title => "Edit BackTrak Trip";
        private ZaldevanVisionTrip _trip;
        /// <summary>
        /// Falls back to 0, 0 when there is no trip, no first catch, or no location on it.
        /// </summary>
        protected override MvxCoordinates TripLocation => new MvxCoordinates
        {
            Latitude = _trip?.FirstCatch?.GeoLocation?.Latitude ?? 0,
            Longitude = _trip?.FirstCatch?.GeoLocation?.Longitude ?? 0
        };
        
        private MvxObservableCollection<ZaldevanVisionCatch> _visionCatches = new MvxObservableCollection<ZaldevanVisionCatch>();
        
        public EditAnglrVisionTripViewModel(IMapService mapService) : base(mapService) { }
        
        public void Prepare(EditZaldevanVisionTripBundle bundle)
        {
            // A null bundle returns early, leaving _trip null and the catch list empty.
            if (bundle == null) return;
            
            _trip = bundle.Trip;
            // The observable collection is a copy of the trip's catches, so DeleteCatch must
            // update both it and _trip.Catches.
            VisionCatches = new MvxObservableCollection<ZaldevanVisionCatch>(_trip.Catches);
            TripName = _trip.Name;
        }
        
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The source is cancelled only when the view is really finishing and the task is not
            // yet complete, so a caller awaiting it sees cancellation rather than waiting forever.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }
        
        public MvxObservableCollection<ZaldevanVisionCatch> VisionCatches
        {
            get => _visionCatches;
            set => SetProperty(ref _visionCatches, value);
        }
        
        public IMvxAsyncCommand<ZaldevanVisionCatch> CatchPhotoSelectedCommand
        {
            get => new MvxAsyncCommand<ZaldevanVisionCatch>(async item =>
            {
                // null means the sheet was cancelled and true means delete was chosen; only true
                // goes on to the confirmation prompt.
                var tcs = new TaskCompletionSource<bool?>();

                var actionSheetAction = new ActionSheetAction(
                    TripName,
                    string.Empty,
                    () => tcs.TrySetResult(null),
                    new ActionSheetItem("Delete this Catch", true, () => tcs.TrySetResult(true)));

                // This will open an ActionSheet in the View, and disable our tcs
                _actionSheetInteraction.Raise(actionSheetAction);

                // Wait for the TCS to get set by the ActionSheet...
                var deleteCatch = await tcs.Task;

                if (deleteCatch == true)
                    await DeleteCatch(item);
            });
        }
        
        
        /// <summary>
        /// Redraws the map from the current catch list, so it reflects any catch removed so far.
        /// </summary>
        protected override Task LoadMapContents() => MapService.DrawTripWaypoints(_catchWaypoints);
		
        /// <summary>
        /// Rebuilt on each read: every catch becomes a Catch waypoint with its coordinates cast to
        /// decimal and its image as the photo file name. A null collection yields an empty
        /// sequence.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Waypoint> _catchWaypoints => 
            VisionCatches?.Select(vc => new Waypoint
            {
                WaypointType = WaypointType.Catch,
                Latitude = (decimal)vc.GeoLocation.Latitude,
                Longitude = (decimal)vc.GeoLocation.Longitude,
                PhotoFileName = vc.ImagePath
            }) ?? System.Linq.Enumerable.Empty<Waypoint>();
        
        /// <summary>
        /// Blank or whitespace names return false and leave the trip's name unchanged.
        /// </summary>
        protected override bool TripNameChanged(string newName)
        {
            if (string.IsNullOrWhiteSpace(newName)) return false;

            _trip.Name = newName;
            return true;
        }

        /// <summary>
        /// Closes with a true flag, which hands the deletion decision back to the caller that
        /// opened this screen.
        /// </summary>
        protected override async void DeleteTrip()
        {
            await NavigationService.Close(this, new EditZaldevanVisionTripNavigationResult(_trip, true));
        }
        
        private async Task DeleteCatch(ZaldevanVisionCatch @catch)
        {
            var choice = await ShowPrompt(
                "Are you sure?",
                "Do you want to remove this Catch from this Trip?",
                "Delete", "Keep Catch");

            // Only the exact "Delete" button text counts as consent; "Keep Catch" or a dismissed
            // prompt leaves the trip as it is.
            if (choice != "Delete") return;

            VisionCatches.Remove(@catch);
            // The filter matches on ImagePath, so any other catch sharing that path is removed
            // from the trip as well.
            _trip.Catches = _trip.Catches.Where(c => c.ImagePath != @catch.ImagePath);
            await LoadMapContents();

            // Removing the last catch goes straight to asking whether the now-empty trip should be
            // deleted.
            if (VisionCatches.Count <= 0)
                PromptTripDelete();
        }

        protected override Task CloseAsync() => NavigationService.Close(this, new EditZaldevanVisionTripNavigationResult(_trip, false));
    }
}
