/*
 * Holds a user's logbook totals and shows them as two rows of label and value cells for binding.
 * It also carries three monthly chart view models and the challenge and badge counts. Each of the
 * four total setters stores its value, then rebuilds both rows from all four current totals. The
 * new collections are assigned through SetProperty so the view is told to refresh. Until one of
 * those totals is set, both rows stay empty.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class PublicLogbookStatisticsViewModel : MvxViewModel
    {
        private double _distanceMiles;
        /// <summary>
        /// Both rows start as empty collections, not null, so a view can bind before any total
        /// arrives.
        /// </summary>
        private MvxObservableCollection<DataCell> _firstRowDataCells = new MvxObservableCollection<DataCell>();
        private MvxObservableCollection<DataCell> _secondRowDataCells = new MvxObservableCollection<DataCell>();
        public MvxObservableCollection<DataCell> FirstRowDataCells
        {
            get => _firstRowDataCells;
            set => SetProperty(ref _firstRowDataCells, value);
        }
        public MvxObservableCollection<DataCell> SecondRowDataCells
        {
            get => _secondRowDataCells;
            set => SetProperty(ref _secondRowDataCells, value);
        }

        /// <summary>
        /// The chart view models are assigned by callers. They are plain auto-properties and raise
        /// no change notification.
        /// </summary>
        public MonthlyHistoryViewModel RecentCatchesByMonth { get; set; }
        public MonthlyHistoryViewModel RecentTripsByMonthForProfile { get; set; }
        public MonthlyHistoryViewModel RecentTripsByMonthForStats { get; set; }

        private double _speciesCount;
        private double _trips;
        private double _catches;

        /// <summary>
        /// Assigning any one total rebuilds every cell. Setting the four totals in turn builds the
        /// rows four times, and totals not yet set show as 0.
        /// </summary>
        public double DistanceMiles
        {
            get => _distanceMiles;
            set
            {
                _distanceMiles = value;
                UpdateCells();
            }
        }

        public double SpeciesCount
        {
            get => _speciesCount;
            set
            {
                _speciesCount = value;
                UpdateCells();
            }
        }

        public double Trips
        {
            get => _trips;
            set
            {
                _trips = value;
                UpdateCells();
            }
        }

        public double Catches
        {
            get => _catches;
            set
            {
                _catches = value;
                UpdateCells();
            }
        }

        private int _challengesAccepted;
        private int _badgesEarned;

        public int ChallengesAccepted
        {
            get => _challengesAccepted;
            set => SetProperty(ref _challengesAccepted, value);
        }

        public int BadgesEarned
        {
            get => _badgesEarned;
            set => SetProperty(ref _badgesEarned, value);
        }

        /// <summary>
        /// Builds fresh collections instead of editing the current ones. Each assignment is
        /// therefore a new reference, which makes SetProperty raise a change.
        /// </summary>
        private void UpdateCells()
        {
            var firstRow = new MvxObservableCollection<DataCell>
            {
                new DataCell
                {
                    // The counts are doubles, so whole values print without decimals. For example,
                    // 5.0 shows as "5".
                    DescriptionLabel = "Trips",
                    DataNumberLabel = Trips.ToString()
                },
                new DataCell
                {
                    DescriptionLabel = "Total Catches",
                    DataNumberLabel = Catches.ToString()
                }
            };
            var secondRow = new MvxObservableCollection<DataCell>
            {
                new DataCell
                {
                    DescriptionLabel = "Species Caught",
                    DataNumberLabel = SpeciesCount.ToString()
                },

                new DataCell
                {
                    DescriptionLabel = "Miles Traveled",
                    DataNumberLabel = DistanceMiles >= 10 ? DistanceMiles.ToString("N0"): DistanceMiles.ToString("0.0")
                }
            };

            FirstRowDataCells = firstRow;
            SecondRowDataCells = secondRow;
        }
    }
}
