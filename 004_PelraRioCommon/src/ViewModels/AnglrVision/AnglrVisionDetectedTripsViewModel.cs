/*
 * Shows the catches from a detected-trips bundle as one trip per calendar day, lets the user open
 * a trip to edit or delete it, and saves all remaining trips at once. Prepare stores the bundle,
 * and Initialize builds _visionTrips and the parallel TripItemViewModels list from it. Both
 * commands rely on the two lists being matched by date. Closing deletes the media temp directory
 * and posts a CloseModalHostHint, which AnglrVisionDetectedTripsContainerViewModel answers by
 * closing itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Logbook;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class AnglrVisionDetectedTripsViewModel : BaseAnglrVisionViewModel, IMvxViewModel<ZaldevanVisionDetectedTripsBundle>
    {
        private MediaService _mediaService = MvvmCross.Mvx.IoCProvider.Resolve<MediaService>();
        
        /// <summary>
        /// Trips are kept in date order, and each entry pairs with the TripItemViewModels item that
        /// has the same Date.
        /// </summary>
        private List<ZaldevanVisionTrip> _visionTrips;
        private MvxObservableCollection<TripItemViewModel> _tripItemViewModels = new MvxObservableCollection<TripItemViewModel>();
        private ZaldevanVisionDetectedTripsBundle _bundle;
        /// <summary>
        /// Set while a save runs and left set after success, so the save cannot start twice.
        /// </summary>
        private bool _isSavingTrips;
        private string _headerText;
        
        public string Title => "Detected Trips";

        public void Prepare(ZaldevanVisionDetectedTripsBundle bundle)
        {
            // A null bundle leaves _bundle null, and Initialize then builds no trips.
            if(bundle != null)
                _bundle = bundle;
        }

        public override Task Initialize()
        {
            if (_bundle != null)
            {
                // Catches are grouped by the calendar date of TimeStamp. For example, catches at
                // 08:00 and 17:00 on one day plus one catch two days later give two trips, oldest
                // first.
                _visionTrips = (from c in _bundle.ZaldevanVisionCatches
                               group c by c.TimeStamp.Date
                               into g
                               select new ZaldevanVisionTrip(g.Key, g)).OrderBy(c => c.Date).ToList();
                
                // Each item shows the image of the first catch of its day, or an empty path when
                // that image path is null.
                TripItemViewModels = new MvxObservableCollection<TripItemViewModel>(_visionTrips
                    .Select(t => new TripItemViewModel(tripId: null, tripMode: null, date: t.Date, imagePath: t.Catches.First().ImagePath ?? "")));
            }

            HeaderText = $"We found and analyzed {_visionTrips?.Count ?? 0} total trips. Tap to view or edit a trip.";
            
            return base.Initialize();
        }

        public string HeaderText
        {
            get => _headerText;
            set => SetProperty(ref _headerText, value);
        }

        public MvxObservableCollection<TripItemViewModel> TripItemViewModels
        {
            get => _tripItemViewModels;
            set => SetProperty(ref _tripItemViewModels, value);
        }

        public IMvxAsyncCommand<TripItemViewModel> EditTripCommand => new MvxAsyncCommand<TripItemViewModel>(async selectedItem =>
        {
            // Both lookups go by Date, which is unique per trip because of the grouping in
            // Initialize.
            var visionTripSelected = _visionTrips.First(t => t.Date == selectedItem.Date);
            var correspondingTripItemViewModel = TripItemViewModels.First(v => v.Date == selectedItem.Date);

            var bundle = new EditZaldevanVisionTripBundle(visionTripSelected);
            
            var result = await ShowViewModelForResult<EditAnglrVisionTripViewModel, EditZaldevanVisionTripBundle, EditZaldevanVisionTripNavigationResult>(bundle);

            // A null result leaves both lists unchanged.
            if (result != null)
            {
                if (result.DeleteTrip)
                {
                    _visionTrips.Remove(visionTripSelected);

                    TripItemViewModels.Remove(correspondingTripItemViewModel);
                }
                else
                {
                    visionTripSelected = result.Trip;
                    
                    // Reflect the changes on the corresponding trip item view model.
                    correspondingTripItemViewModel.Name = result.Trip.Name;
                }
            }
        });
        
        public IMvxCommand SaveTripsCommand => new MvxCommand(() =>
        {
            if(_isSavingTrips) return;
            _isSavingTrips = true;
            SaveTripsCommand.RaiseCanExecuteChanged();

            // TripService.SaveVisionTrips is called synchronously, so the progress indicator spans
            // the whole save.
            InvokeShowProgress();
            
            var result = TripService.SaveVisionTrips(_visionTrips);
            
            InvokeHideProgress();
            
            if (result.Success)
            {
                StoreLastVisionTripDate(DateTime.Now);
                
                // The callback opens the logbook before CloseAsync tears down this flow.
                _acknowledgeInteraction.Raise(new AcknowledgeAction(
                    title: "Done!",
                    message: "All your past trips have been saved in your Anglr logbook! We'll go ahead and start gathering weather data for those as fast as we can",
                    callback: async () =>
                {
                    await ShowViewModelAsync<LogbookViewModel>();
                    await CloseAsync();
                }));
            }
            else
            {
                // Clearing the flag on failure lets the user retry the save.
                _isSavingTrips = false;
                SaveTripsCommand.RaiseCanExecuteChanged();
                
                InvokeShowMessage("Error", result.FailureMessage);
            }
        }, () => !_isSavingTrips);
        
        /// <summary>
        /// Overrides the base close so that leaving this screen also removes the media temp
        /// directory and closes the hosting container through the hint.
        /// </summary>
        protected override Task CloseAsync()
        {
            _mediaService.DeleteTempDirectory();
            
            return NavigationService.ChangePresentation(new CloseModalHostHint(this));
        }
    }
}
