/*
 * Logbook tab that lists bodies of water, which the user can search, sort by catches, trips or
 * name, and tap to filter the logbook. LoadData pulls the list from the trip data service, appends
 * an Unknown row and assigns BodiesOfWater, which raises HasData and SortedBodiesOfWater.
 * SortedBodiesOfWater is rebuilt on every read from the search filter and the current sort, then
 * refilled into one shared observable collection. Changing the sort or the search text only raises
 * that property, so the view re-reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.BodyOfWater;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Logbook
{
    public class WaterTabViewModel: TabViewModelBase
    {
        public enum SortOptionsEnum
        {
            Trips,
            Catches,
            Name
        }

        private const string NoData = "No water found.";
        /// <summary>
        /// Name of the extra row appended after every successful load.
        /// </summary>
        public const string Unknown = "No Body of Water.";
        private BodyOfWaterItemModel[] _bodiesOfWater;

        public SortOptionsEnum[] SortOptions => new[] {SortOptionsEnum.Catches, SortOptionsEnum.Trips, SortOptionsEnum.Name};
        /// <summary>
        /// Starts at Trips. A null sort falls to the default arm, which orders by catches.
        /// </summary>
        private SortOptionsEnum? _currentSort = SortOptionsEnum.Trips;
        private string _searchText;

        /// <summary>
        /// One instance is reused: each read of SortedBodiesOfWater replaces its contents instead
        /// of returning a new collection.
        /// </summary>
        private readonly MvxObservableCollection<BodyOfWaterItemModel> _sortedBodiesOfWater =
            new MvxObservableCollection<BodyOfWaterItemModel>();

        public WaterTabViewModel(LogbookViewModel logbookViewModel) : base(logbookViewModel){}

        public SortOptionsEnum? CurrentSort
        {
            get => _currentSort;
            set
            {
                SetProperty(ref _currentSort, value);
                RaisePropertyChanged(nameof(SortedBodiesOfWater));
            }
        }

        public BodyOfWaterItemModel[] BodiesOfWater
        {
            get => _bodiesOfWater;
            set
            {
                SetProperty(ref _bodiesOfWater, value);
                NotifyAll();
            }
        }

        private void NotifyAll()
        {
            RaisePropertyChanged(nameof(HasData));
            RaisePropertyChanged(nameof(SortedBodiesOfWater));
        }

        public MvxObservableCollection<BodyOfWaterItemModel> SortedBodiesOfWater
        {
            get
            {
                // Example: with Trips selected and trip counts 3, 7 and 5, the order is 7, 5, 3.
                // Name sorts ascending.
                var myArray = CurrentSort switch
                {
                    SortOptionsEnum.Trips => FilteredBodiesOfWater.OrderByDescending(f => f.TripCount).ToArray(),
                    SortOptionsEnum.Catches => FilteredBodiesOfWater.OrderByDescending(f => f.CatchCount).ToArray(),
                    SortOptionsEnum.Name => FilteredBodiesOfWater.OrderBy(f => f.Name).ToArray(),
                    _ => FilteredBodiesOfWater.OrderByDescending(f => f.CatchCount).ToArray(),
                };
                _sortedBodiesOfWater.ReplaceWith(myArray);

                return _sortedBodiesOfWater;
            }
        }

        private BodyOfWaterItemModel[] FilteredBodiesOfWater
        {
            get
            {
                if (!BodiesOfWater.SafeToArray().Any()) return Array.Empty<BodyOfWaterItemModel>();
                // A blank search returns the array as is. Otherwise names match as
                // case-insensitive substrings, so "lake" keeps "Cedar Lake", and rows with a null
                // Name are dropped.
                return string.IsNullOrWhiteSpace(_searchText)
                    ? BodiesOfWater
                    : BodiesOfWater.Where(f => f.Name?.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase) == true).ToArray();
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                RaisePropertyChanged(nameof(SortedBodiesOfWater));
            }
        }

        /// <summary>
        /// The getter builds a new command on each read. Running it raises an action sheet whose
        /// three items call FilterDataPoints with the matching sort.
        /// </summary>
        public IMvxCommand SortCommand => new MvxCommand(() =>
        {
            var actionSheetItems = new List<ActionSheetItem>
            {
                new("Catches", false, () => FilterDataPoints(SortOptionsEnum.Catches)),
                new("Trips", false, () => FilterDataPoints(SortOptionsEnum.Trips)),
                new("Alphabetically", false, () => FilterDataPoints(SortOptionsEnum.Name))
            };

            var request = new ActionSheetAction("Sort", string.Empty, null, actionSheetItems.ToArray());
            _actionSheetInteraction.Raise(request);
        });

        private void FilterDataPoints(SortOptionsEnum filter)
        {
            CurrentSort = filter;
            RaisePropertyChanged(nameof(SortedBodiesOfWater));

        }

        private IEnumerable<BodyOfWaterItemModel> LoadWaterData()
        {
            try
            {
                var bodiesOfWater = _tripDataService.GetBodiesOfWater();
                // On failure the list holds only the shared no-data row, without the Unknown row.
                if (bodiesOfWater.Failure) return new List<BodyOfWaterItemModel> { _noData };

                var results = bodiesOfWater.Payload.ToList();
                // Appended after the loaded items, so this row appears even when the service
                // returns none.
                results.Add(new BodyOfWaterItemModel(Unknown));
                foreach (var result in results)
                {
                    // Each row reports selection changes to OnItemSelected and hides its checkbox.
                    result.SelectionChanged += OnItemSelected;
                    result.CheckboxIsVisible = false;
                }
                return results;
            }
            catch (OperationCanceledException)
            {
                return new List<BodyOfWaterItemModel>{_noData};
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, "Failed to load water data");
                return new List<BodyOfWaterItemModel> { _noData };
            }
            finally
            {
                // Runs in finally, so Loading ends false whether the load succeeded, was canceled
                // or threw.
                Loading = false;
            }
        }

        /// <summary>
        /// Static, so one instance is shared by every instance of this tab.
        /// </summary>
        private static readonly BodyOfWaterItemModel _noData = new("No water found.");

        public override void LoadData()
        {
            BodiesOfWater = LoadWaterData().ToArray();
        }

        /// <summary>
        /// True when at least one row has a non-null Id; a null BodiesOfWater gives false.
        /// </summary>
        public bool HasData => (BodiesOfWater?.Count(bw => bw.Id != null) ?? 0) > 0;

        private void OnItemSelected(object sender, EventArgs e)
        {
            if (sender is not BodyOfWaterItemModel bodyOfWaterItem) return;
            // Only a row that has just become selected filters the logbook. Deselection, and
            // senders of any other type, are ignored.
            if (bodyOfWaterItem.IsSelected)
            {
                LogbookViewModel.FilterToWater(bodyOfWaterItem);
            }
        }
    }
}
