/*
 * Drives the logbook's trip tab: it loads trips page by page from the trip data service using the
 * current filter selection and exposes them as TripItemViewModels. Changing the filter, or calling
 * LoadData, resets paging and replaces the list. LoadMoreTripsCommand then fetches further pages
 * until one adds nothing. The fields _currentPage, _allTripsLoaded and
 * _lastDateTimeFromPaginatedQuery record how far the list reaches, and AddNewTrips uses them to
 * decide whether a newly saved trip belongs in the visible list. Item rows call back into
 * NavigateToTripDetails, which applies the details screen's delete or edit result to the matching
 * row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services.Data;
using PelraRio.Domain;
using PelraRio.LocalStorage.Models.Geography;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ViewModels.Trips;
using PelraRio.Common.ViewModels.Filters;
using PelraRio.Common.ViewModels.AnglrVision;
using JalvoTro.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Trip = PelraRio.LocalStorage.Models.Trips.Trip;

namespace PelraRio.Common.ViewModels.Logbook
{
    public class TripTabViewModel : TabViewModelBase
    {
        /// <summary>
        /// Number of trips requested per page. It is sent together with _currentPage, which starts
        /// at 0.
        /// </summary>
        private const int _pageSize = 10;

        /// <summary>
        /// Start date of the last item in the list after a page load. Saved trips newer than this
        /// are inserted directly by AddNewTrips.
        /// </summary>
        private DateTimeOffset _lastDateTimeFromPaginatedQuery;
        /// <summary>
        /// Set when a page fetch adds no new items. It disables LoadMoreTripsCommand and lets any
        /// newly saved trip be inserted regardless of its date.
        /// </summary>
        private bool _allTripsLoaded;

        public MvxObservableCollection<TripItemViewModel> TripItemViewModels { get; set; } =
            new MvxObservableCollection<TripItemViewModel>();

        private int _currentPage = 0;
        private bool _isLoadingFreshData;
        private FilterSelection _filtersSelection;

        public bool IsLoadingFreshData
        {
            get => _isLoadingFreshData;
            set => SetProperty(ref _isLoadingFreshData, value);
        }

        private bool HasLoadedData { get; set; }

        public IMvxAsyncCommand StartZaldevanVisionCommand => new MvxAsyncCommand(ShowViewModelAsync<AnglrVisionIntroViewModel>);

        public IMvxAsyncCommand FilterTripsCommand =>
            new MvxAsyncCommand(async () =>
            {
                // Passes the current selection, or an empty one, to the filters screen and stores
                // whatever comes back. Through the setter, that assignment reloads the list.
                FilterSelection = await this.NavigationService.Navigate<FiltersViewModel, FilterSelection, FilterSelection>(FilterSelection ?? new FilterSelection(null, default(Permissions?), default(TripMode?), null, null));
            }, allowConcurrentExecutions: true);

        public TripTabViewModel(LogbookViewModel logbookViewModel) : base(logbookViewModel)
        {
            // Advances the page before loading, so the first extra fetch after a reload asks for
            // page 1. Its can-execute check turns false once _allTripsLoaded is set.
            LoadMoreTripsCommand = new MvxAsyncCommand(async () =>
            {
                _currentPage++;
                await LoadTrips();
            }, () => !_allTripsLoaded);
        }
        public FilterSelection FilterSelection
        {
            get => _filtersSelection;
            set
            {
                // Every assignment, even of an unchanged value, notifies the logbook and starts a
                // full reload from page 0.
                SetProperty(ref _filtersSelection, value);
                LogbookViewModel.FiltersUpdated();
                LoadData();
            }
        }

        /// <summary>
        /// Opens trip details for the id and waits for its result; a cancelled navigation is
        /// swallowed. If the row is still listed, a delete result removes it. Otherwise its name
        /// and mode are copied from the returned trip, which also refreshes the row's subtitle and
        /// icon.
        /// </summary>
        public async Task NavigateToTripDetails(int tripId)
        {
            try
            {
                var result = await ShowViewModelForResult<TripDetailsViewModel, int, TripDetailsNavigationResult>(tripId);
                var existingItem = TripItemViewModels.FirstOrDefault(t => t.TripId == tripId);
                if (result != null && existingItem != null)
                {
                    if (result.DeleteTrip)
                    {
                        TripItemViewModels.Remove(existingItem);
                    }
                    else
                    {
                        existingItem.Name = result.Trip.Name;
                        existingItem.TripMode = result.Trip.TripMode;
                    }
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                // Ignore the exception since canceled is no problem for trip details navigation
            }
        }

        /// <summary>
        /// With clearExisting, the paging state is reset and the fetched page replaces the list.
        /// Without it, the page is appended, skipping trips whose id is already listed.
        /// </summary>
        private async Task LoadTrips(bool clearExisting = false)
        {
            if (clearExisting)
            {
                _allTripsLoaded = false;
                _currentPage = 0;
            }

            IsLoadingFreshData = true;
            HasLoadedData = true;

            try
            {
                // Stops before querying if the view has been destroyed. The cancellation is caught
                // below, and the finally block still clears the loading flags.
                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();
                var bodyOfWater = new BodyOfWaterFilter
                {
                    BodyOfWaterId = FilterSelection?.SelectedBodyOfWater?.Id,
                    CustomBodyOfWater = FilterSelection?.SelectedBodyOfWater?.Name
                };

                // The "No Body of Water." entry means trips with no body of water at all, so the
                // id and name filters are replaced by the null flag.
                if ("No Body of Water." == FilterSelection?.SelectedBodyOfWater?.Name)
                {
                    bodyOfWater.BodyOfWaterId = null;
                    bodyOfWater.CustomBodyOfWater = null;
                    bodyOfWater.BodyOfWaterIsNull = true;
                }

                // Every filter is optional, and a missing selection queries without filters. User
                // ids are taken from the selected profile images.
                var result = _tripDataService.GetTrips(_pageSize, _currentPage, FilterSelection?.TripMode, FilterSelection?.Permissions, FilterSelection?.Method, FilterSelection?.ProfileImageViewModels?.Select(x => x.UserId).SafeToArray(), bodyOfWater);
                if (result.Success)
                {
                    var tripsToAdd = new List<TripItemViewModel>();
                    foreach (var trip in result.Payload)
                    {
                        if (clearExisting || !TripItemViewModels.Any(t => t.TripId == trip.Id))
                            tripsToAdd.Add(new TripItemViewModel(this, trip.Id ?? default(int), trip.TripMode,trip.TripStart, !string.IsNullOrWhiteSpace(trip.PhotoFileName)
                                ? System.IO.Path.Combine(FileManager.GetUserDataPath(), trip.PhotoFileName): null, trip.Name));
                    }

                    await RunOnUIThread(() =>
                    {
                        if (clearExisting)
                            TripItemViewModels = new MvxObservableCollection<TripItemViewModel>();

                        TripItemViewModels.AddRange(tripsToAdd);

                        if (TripItemViewModels.Any())
                            _lastDateTimeFromPaginatedQuery = TripItemViewModels.Last().Date;

                        // A page that adds nothing marks the end of paging. For example, a page of
                        // 10 trips that are all already listed leaves tripsToAdd empty and sets
                        // this to true.
                        _allTripsLoaded = !tripsToAdd.Any();
                        RaisePropertyChanged(nameof(TripItemViewModels));
                    });

                    // Re-evaluates the load-more command now that _allTripsLoaded may have
                    // changed.
                    LoadMoreTripsCommand.RaiseCanExecuteChanged();
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Runs on success, failure or cancellation, so both loading indicators are
                // cleared.
                IsLoadingFreshData = false;
                Loading = false;
            }
        }

        private async void HandleTripsSavedMessage(TripsSavedMessage message)
        {
            // Messages without a trip list are ignored.
            if (message.SavedTrips is object)
            {
                await AddNewTrips(message.SavedTrips);
            }
        }

        private async Task AddNewTrips(IEnumerable<Trip> trips)
        {
            await RunOnUIThread(() =>
            {
                foreach (var trip in trips)
                {
                    // The stored start is text and is parsed with the invariant culture before
                    // being compared to the oldest loaded date.
                    var tripStart = DateTimeOffset.Parse(trip.TripStartDto, CultureInfo.InvariantCulture);

                    // A saved trip is inserted only when it falls within what is already shown:
                    // either every trip is loaded, or it is newer than the oldest loaded one.
                    // Otherwise a later page fetch will include it.
                    if (!TripItemViewModels.Any(t => t.TripId == trip.Id) && (_allTripsLoaded || tripStart > _lastDateTimeFromPaginatedQuery))
                        TripItemViewModels.AddSorted(new TripItemViewModel(this, trip.Id, (TripMode?)trip.TripMode, tripStart, !string.IsNullOrWhiteSpace(trip.PhotoFileName)
                            ? System.IO.Path.Combine(FileManager.GetUserDataPath(), trip.PhotoFileName) : null, trip.Name));
                }
            });
        }

        public IMvxAsyncCommand LoadMoreTripsCommand { get; set; }

        /// <summary>
        /// Starts a full reload from the first page, which replaces the current list.
        /// </summary>
        public override void LoadData()
        {
            LoadTrips(clearExisting: true);
        }
    }
}
